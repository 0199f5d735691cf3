/*
 * Keeps one music player alive across scene loads: the first instance adds its own AudioSource and
 * later copies destroy themselves. Play loops a clip at volume 0.35, Pause pauses or resumes, and
 * Attach reparents the player.
 */
using UnityEngine;


public class CCMusicManager : MonoBehaviour {

public AudioSource MusicPlayer;
private static CCMusicManager inst = null;
public static CCMusicManager instance
			{
			get
				{
				return inst;
				}			
			}

	void Awake ()
			{
		if (inst != null && inst != this ) 
			{
			DestroyObject( gameObject);
			return;
			}

		
		inst = this;
		
		MusicPlayer = gameObject.AddComponent<AudioSource> ();

		DontDestroyOnLoad (gameObject);

			}

	public void Play (AudioClip c)
			{
				
			MusicPlayer.clip = c;
			MusicPlayer.Play ();
			MusicPlayer.loop = true;
			MusicPlayer.volume = 0.35f;
			}
			
	public void Pause (bool p)
			{
			if (p) {
				MusicPlayer.Pause ();
			} else {
				MusicPlayer.Play ();
			}
			
			}

	public void Attach (Transform t)
			{
			transform.parent = t;
			}
							
}
