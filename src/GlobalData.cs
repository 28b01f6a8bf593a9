/*
 * Holds the round settings with their start values and keeps the shared scene objects found by
 * name, so other classes reach them without searching.
 */
using UnityEngine;

/// <summary>
/// Round-wide settings and the scene objects the game classes share.
/// </summary>
public static class GlobalData
{
	public static int nCurrentLevel = 1;
	public static bool bClearStage = false;
	public static int nBubbleCountDanger = 5;
	public static float fLowAngle = 0.1f;
	public static bool bGreenReflectCircle = false;

	public static GameObject canvasGameUI;
	public static GameObject objGameUICatapult;
	public static GameObject objGameUISkillEffect;
	public static GameObject objGameUICombo;

	//------------------------------------------------------------------
	// 씬 오브젝트 찾기
	//------------------------------------------------------------------
	public static void Init()
	{
		// Each Find must run after the named objects exist and are active, or the field stays
		// null; GameScene.Build creates all four names.
		canvasGameUI = GameObject.Find("-GameCanvas");
		objGameUICatapult = GameObject.Find("-Catapult");
		objGameUISkillEffect = GameObject.Find("-SkillEffect");
		objGameUICombo = GameObject.Find("-Combo");
	}
}
