/*
 * Plays background music and sound effects through two AudioSources on one GameObject that
 * Initialize creates and keeps across scene loads, so Initialize must run before other calls.
 * PlayBGM fades the current track out with a tween, then FadeinPlayBGM swaps in the new clip and
 * tweens the volume back up. Update restarts a stopped track while a clip is set and the source is
 * enabled, and steps the linear fade that FadeBGM starts. DisableBGM and DisableSE switch the
 * sources' enabled state, pausing or resuming music as needed.
 */
using System;
using UnityEngine;
using DaikonForge.Tween;

[Obsolete("Use Fmod")]
public class AudioManager : Singleton<AudioManager>
{	
	private GameObject m_audioGo;
	private AudioSource m_bgm;
	private AudioSource m_se;
	private bool m_bSetBGMClip = false;
	private bool m_fadein = false;
	private float m_bgmFadeinTime = 3.0f;
	private float m_bgmFadeoutTime = 3.0f;
	
	public AudioSource SESource{
		get{
			return m_se;
		}
	}

	public void PlayBGM(AudioClip sound)
	{
		if (null == m_bgm)
		{
			return;
		}
		
		if (sound != null)
		{
			if (m_bgm.clip != null)
			{
				// Captured before the fade-out so the new track fades back in to the volume the
				// old one had.
				float oldVolume = m_bgm.volume;
				Tween<float> fadeout = new Tween<float>();
				fadeout.SetEndValue(0.0f);
				fadeout.SetDuration(m_bgmFadeoutTime);
				fadeout.OnCompleted(delegate(TweenBase sender) {
					// If StopBGM cleared the clip during the fade-out, the new track is not
					// started.
					if (null == m_bgm.clip)
					{
						return;
					}

					FadeinPlayBGM(sound, m_bgmFadeinTime, oldVolume);
				});
				fadeout.OnExecute(delegate(float value){ 
					m_bgm.volume = value;
				});
				fadeout.Play();
			}
			else
			{
				// With no current clip, the new track fades in straight away to the source's
				// present volume.
				FadeinPlayBGM(sound, m_bgmFadeinTime, m_bgm.volume);
			}
		}
	}

	void FadeinPlayBGM(AudioClip clip, float length, float volume)
	{
		if (clip == null)
		{
			return;
		}

		m_bgm.clip = clip;

		// Lets Update restart playback if the looping source stops while a clip is still assigned.
		m_bSetBGMClip = true;

		if (m_bgm.enabled)
		{
			m_bgm.Play();

			// Volume is zeroed after Play so the tween ramps up from silence; a disabled source
			// gets the clip but no playback.
			m_bgm.volume = 0.0f;
			
			Tween<float> fadein = new Tween<float>();
			fadein.SetEndValue(volume);
			fadein.SetDuration(length);
			fadein.OnExecute(delegate(float value){ 
				m_bgm.volume = value;
			});
			
			fadein.Play();
		}
	}
	
	public AudioSource AddNewAudioSource ()
	{
		return m_audioGo.AddComponent<AudioSource>();
	}

	public void StopBGM()
	{
		if (m_bgm)
		{
			m_bgm.Stop();
			m_bgm.clip = null;

			m_bSetBGMClip = false;
		}
	}
	
	public void PlaySE(AudioClip sound)
	{
		PlaySE(sound, 1.0f, 1.0f);
	}
	
	public void PlaySE(AudioClip sound, float volumeScale, float pitch)
	{
		if (null == m_se)
		{
			return;
		}
		
		if(!m_se.enabled)
		{
			return;
		}
		
		if(sound != null)
		{
			// A scale of zero counts as full volume, so PlaySE(clip, 0) still plays at 1.
			if (Math.Abs(volumeScale) < Mathf.Epsilon)
			{
				volumeScale = 1.0f;
			}

			m_se.pitch = pitch;
			m_se.PlayOneShot(sound, volumeScale);
		}
	}

	public void PlaySE(AudioClip sound, float volumeScale)
	{
		PlaySE(sound, volumeScale, 1.0f);
	}
	
	public void StopSE(AudioClip sound)
	{
		if (null == m_se)
		{
			return;
		}
		
		if(!m_se.enabled)
		{
			return;
		}
		
		if(sound != null)
		{
			// The clip is only checked for null; Stop acts on the whole sound effect source.
			m_se.Stop();
		}
	}
	
	public void SetBMGVolume(float volume)
	{
		m_bgm.volume = volume;
	}
	
	public void SetSEVolume(float volume)
	{
		m_se.volume = volume;
	}
	
	
	public void DisableBGM(bool flag)
	{
		// A true flag means disable; nothing happens when the source already has the requested
		// state.
		if (m_bgm.enabled == (!flag))
		{
			return;
		}
		
		if(!flag)//显示
		{
			m_bgm.enabled = !flag;
			
			//播放背景音乐
			if (!m_bgm.isPlaying)
			{
				FadeinPlayBGM(m_bgm.clip, m_bgmFadeinTime, m_bgm.volume);
			}
		}
		else//隐藏
		{
			m_bgm.Pause();
			m_bgm.enabled = !flag;
		}
	}
	
	public void DisableSE(bool flag)
	{
		if (m_se.enabled == (!flag))
		{
			return;
		}
		
		m_se.enabled = !flag;
	}
	
	public void Initialize()
	{
		//Add AudioSource for Audio
		m_audioGo = new GameObject("Audio");
		MonoBehaviour.DontDestroyOnLoad(m_audioGo);
		
		if (m_bgm == null)
		{
			m_bgm = m_audioGo.AddComponent<AudioSource>();
			m_bgm.loop = true;
			m_bgm.clip = null;
			m_bSetBGMClip = false;
			m_bgm.playOnAwake = false;
		}	

		if (m_se == null)
		{
			m_se = m_audioGo.AddComponent<AudioSource>();
			m_se.loop = false;
			m_se.clip = null;
			m_se.playOnAwake = false;
		}
	}
	
	public void Update()
	{
		if (m_bgm && m_bgm.enabled && m_bSetBGMClip && !m_bgm.isPlaying)
		{
			//以免资源丢失而行为异常
			m_bgm.Play();
		}
		FadeInBGM();

	}

	public void FadeBGM(float volume)
	{
		m_fadein = true;
		m_bgm.volume = volume;
		DisableBGM(false);

	}
	
	void FadeInBGM()
	{
		if (m_fadein && m_bgm.volume < 1.0f)
		{
			// Rises by 1 per second, so from 0.25 it reaches 1 in about 0.75 seconds, then the
			// fade flag clears.
			m_bgm.volume += 1.0f * Time.deltaTime;
			if (m_bgm.volume >= 1.0f)
			{
				m_bgm.volume = 1.0f;
				m_fadein = false;
			}
		}
	}
	
	public void Destroy()
	{
		if(m_bgm != null)
			GameObject.Destroy(m_bgm.gameObject);
		m_bgm = null;
		m_se = null;
	}
}
