/*
 * Sound effect identifiers passed to SoundManager.Instance.PlaySE; values run 0 to 13.
 */
using UnityEngine;

public enum SOUNDNUMBER {
	JUMP		= 0,
	SUZU		= 1,
	HIT			= 2,
	HITBIG		= 3,
	TURARA		= 4,
	COIN		= 5,
	DASH		= 6,
	MAGNET		= 7,
	MITEM		= 8,
	BUTTON		= 9,
	GAMEOVER	= 10,
	STAGECLEAR	= 11,
	CHECKPOINT	= 12,
	YUKIHIT		= 13,
}
