/*
 * Fades a screen's whole scene in and out and hands control from one additively loaded scene to
 * the next. Start makes the object's scene active, and Show then gathers every renderer and
 * collider under that scene's roots. Show keeps the colliders off and tweens alpha from 0 to 1
 * through SetAlpha, and AfterShow then unloads the scene named in Reg.ScenePrev, records this one
 * and turns the colliders on. OpenScene disables input, starts loading the next scene and hides
 * this one; the hidden scene stays loaded until the next screen's AfterShow unloads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class ScreenBase : MonoBehaviour
{
	[SerializeField] protected SpriteRenderer BackImage;
	[SerializeField] protected Camera SceneCamera;
	[SerializeField] protected string[] MusicTracks;
	protected List<Renderer> ShowGroup;
	private List<Collider2D> ColliderGroup;
	protected List<Text> ShowGroupUITexts;
	/// <summary>
	/// Subclasses may change these before calling base.Start, because the tweens read them only
	/// when Show or Hide runs.
	/// </summary>
	protected float ShowBlendDuration = Reg.BlendDuration;
	protected float HideBlendDuration = Reg.BlendDuration;

	protected virtual void Start()
	{
		// A failure here, such as a missing music object, is only printed, so the screen still
		// shows.
		try
		{
			if (MusicTracks.Length > 0)
			{
				Reg.AudioMusic.GetComponent<AudioManager>().PlayMusicArray(MusicTracks);
			}
		}
		catch (Exception e)
		{
			print(e);
		}

		// This must come before Show, because FillShowGroup reads the roots of the active scene.
		SceneManager.SetActiveScene(gameObject.scene);
		// OpenScene disabled input during the load, so the new screen turns it back on.
		EventSystem.current.enabled = true;
		Show();
	}

	void Show()
	{
		FillShowGroup();
		SetColliders(false);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", ShowBlendDuration, "easetype", iTween.EaseType.linear,
					   "onupdate", "SetAlpha", "oncomplete", "AfterShow"));
	}

	void Hide(bool _change_alpha)
	{
		SetColliders(false);
		if(_change_alpha)
		{
			FillShowGroup();
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", HideBlendDuration, "easetype", iTween.EaseType.linear,
				"onupdate", "SetAlpha", "oncomplete", "AfterHide"));
		}
		else
		{
			// Without a fade the alpha is left as it is, and AfterHide runs after the usual blend
			// time.
			Invoke("AfterHide", Reg.BlendDuration);
		}
	}

	protected virtual void Close()
	{
		Hide(true);
	}

	protected void OpenScene(string _scene_name, bool _hide)
	{
		// The second argument also stops tweens on child objects, so a running fade no longer
		// calls SetAlpha after the switch.
		iTween.Stop(gameObject, true);
		EventSystem.current.enabled = false;
		_scene_name = Reg.IsComixNext(_scene_name);
		SceneManager.LoadSceneAsync(_scene_name, LoadSceneMode.Additive);
		Hide(_hide);
	}

	protected void FadeLoad(string _scene_name)
	{
		iTween.CameraFadeAdd();
		iTween.CameraFadeFrom(1, 1);
	}

	protected void SetAlpha(float _alpha)
	{
		foreach (Renderer sprt in ShowGroup)
		{
			// Renderers destroyed since the group was filled are skipped.
			if (sprt == null)
				continue;
			
			if (sprt.material.HasProperty("_Color"))
			{
				sprt.material.color = new Color(sprt.material.color.r, sprt.material.color.g, sprt.material.color.b, _alpha);
			}
			else if (sprt.material.HasProperty("_TintColor"))
			{
				Color tmp = sprt.material.GetColor("_TintColor");
				sprt.material.SetColor("_TintColor", new Color(tmp.r, tmp.g, tmp.b, _alpha));
			}

			if(sprt.GetComponent<ParticleSystem>() != null)
			{
				ParticleSystem ps = sprt.GetComponent<ParticleSystem>();
				// At most 100 live particles are read back, and only their alpha is rewritten.
				ParticleSystem.Particle[] particles = new ParticleSystem.Particle[100];    
				int numberParticlesAlive = ps.GetParticles(particles);
				for (int i = 0; i < numberParticlesAlive; i++)
				{
					particles[i].startColor = new Color(particles[i].startColor.r, particles[i].startColor.g, particles[i].startColor.b, _alpha);
				}
				ps.SetParticles(particles, numberParticlesAlive);
			}
		}
		if(ShowGroupUITexts != null)
		{
			foreach(Text txt in ShowGroupUITexts)
			{
				txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, _alpha);
			}
		}

	}
	protected void FillShowGroup()
	{
		ShowGroup = new List<Renderer>();
		// Both groups are rebuilt on each call, so objects created after a fade starts are not
		// part of it.
		ColliderGroup = new List<Collider2D>();
		List<GameObject> root_go = new List<GameObject>();
		List<Renderer> tmp_renderers = new List<Renderer>();
		List<Collider2D> tmp_colliders = new List<Collider2D>();
		SceneManager.GetActiveScene().GetRootGameObjects(root_go);
		foreach (GameObject go in root_go)
		{
			// The list overload refills tmp_renderers for each root, so its contents are copied
			// out with AddRange before the next root.
			go.GetComponentsInChildren(tmp_renderers);
			ShowGroup.AddRange(tmp_renderers);
			go.GetComponentsInChildren(tmp_colliders);
			ColliderGroup.AddRange(tmp_colliders);
		}

	}

	protected void SetColliders(bool _active)
	{
		// ColliderGroup is null until FillShowGroup first runs.
		if(ColliderGroup != null)
		{
			foreach (Collider2D col in ColliderGroup)
			{
				col.enabled = _active;
			}
		}
	}

	protected virtual void AfterShow()
	{
		// The previous screen is unloaded only after this one has finished fading in.
		if (Reg.ScenePrev != null)
		{
			SceneManager.UnloadSceneAsync(Reg.ScenePrev);
		}
		Reg.ScenePrev = SceneManager.GetActiveScene().name;
		SetColliders(true);
	}

	void AfterHide()
	{
		iTween.Stop(gameObject);
	}
	

}
