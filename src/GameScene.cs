/*
 * Creates the Game scene's objects in code, each under the name other classes later look up with
 * GameObject.Find, such as "-GameUI_Map", "-Catapult", "-Combo" and "-GameCanvas". The managers
 * share one object, the UI pieces get their own, and GameManager is added last so everything else
 * exists when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for the Game scene file: builds the scene's objects in code, as the scene holds them.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		// All ten managers share this one object, so destroying it removes them together.
		GameObject objManager = new GameObject("-Manager");
		objManager.AddComponent<SkillManager>();
		objManager.AddComponent<BubbleManager>();
		objManager.AddComponent<ButtonManager>();
		objManager.AddComponent<PlayerManager>();
		objManager.AddComponent<ComboManager>();
		objManager.AddComponent<ScoreManager>();
		objManager.AddComponent<SkillProcess>();
		objManager.AddComponent<SharkBabyMananger>();
		objManager.AddComponent<ParticleManager>();
		objManager.AddComponent<TutorialManager>();

		//------------------------------------------------------------------
		// 배경, 맵, 캔버스
		//------------------------------------------------------------------
		GameObject objMapBackground = new GameObject("-Map_Background");
		GameObject objBackground = new GameObject("-Background");
		objBackground.transform.SetParent(objMapBackground.transform);
		objBackground.AddComponent<Image>();

		// Catapult.Aim scales the pointer by this rect's size and scale, so at 720 by 1280 and
		// scale one the pointer x is multiplied by 720 / Screen.width.
		RectTransform rtMap = new GameObject("-GameUI_Map").AddComponent<RectTransform>();
		rtMap.sizeDelta = new Vector2(720, 1280);
		rtMap.position = Vector3.zero;
		rtMap.localScale = Vector3.one;

		new GameObject("-GameCanvas").AddComponent<RectTransform>();

		//------------------------------------------------------------------
		// UI
		//------------------------------------------------------------------
		new GameObject("-TopUI").AddComponent<UIUpdaterTop>();
		new GameObject("-BottomUI").AddComponent<UIUpdaterBottom>();

		GameObject objCatapult = new GameObject("-Catapult");
		// This world position is where the aim trace starts and the point the aim angle is
		// measured from.
		objCatapult.transform.position = new Vector3(360, 200, 0);
		objCatapult.AddComponent<Catapult>();
		objCatapult.AddComponent<UIUpdaterCatapult>();

		new GameObject("-SkillEffect");
		new GameObject("-Combo");

		GameObject objCharacter = new GameObject("-Character");
		// The Animator goes on before CharacterManager because CharacterManager's Awake fetches
		// the Animator once and keeps it.
		objCharacter.AddComponent<Animator>();
		objCharacter.AddComponent<CharacterManager>();

		//------------------------------------------------------------------
		// 게임 매니저: its Awake starts the state machine, so it comes last.
		//------------------------------------------------------------------
		GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
		// Three backgrounds, bg_0 to bg_2; a name missing from Resources leaves its slot null.
		gameManager.sprBackgroundImage = new Sprite[3];
		for (int i = 0; i < gameManager.sprBackgroundImage.Length; ++i)
			gameManager.sprBackgroundImage[i] = Resources.Load<Sprite>("Sprites/Background/bg_" + i);
	}
}
