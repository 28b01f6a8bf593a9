/*
 * Spawns skill effect prefabs from Resources onto the shared game canvas and destroys each one
 * once its first animation state has played.
 */
using UnityEngine;

/// <summary>
/// Skill particles: placeholder effects on the game canvas that remove themselves.
/// </summary>
public class ParticleManager : MonoBehaviour
{
	private static ParticleManager s_Instance = null;
	public static ParticleManager Instance { get { return s_Instance; } }

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
	}

	public void ParticleSkillReady(SkillManager.SkillColor _color, Vector3 _pos)
	{
		// The path ends in the colour's enum name in lower case, so the prefab names must match
		// that.
		MakeParticle("Prefabs/Particle/skill_ready_" + _color.ToString().ToLower()).transform.position = _pos;
	}

	public void ParticleSkillUse(SkillManager.SkillColor _color)
	{
		MakeParticle("Prefabs/Particle/skill_use_" + _color.ToString().ToLower());
	}

	GameObject MakeParticle(string _path)
	{
		GameObject objParticle = (GameObject)Instantiate(Resources.Load(_path, typeof(GameObject)), GlobalData.canvasGameUI.transform);
		Animator ani = objParticle.GetComponent<Animator>();
		ani.enabled = true;
		// The lifetime is the length of the state active at spawn, so a longer clip or a later
		// state is cut short.
		Destroy(objParticle, ani.GetCurrentAnimatorStateInfo(0).length);
		return objParticle;
	}
}
