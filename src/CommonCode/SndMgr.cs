using UnityEngine;

namespace CommonCode
{
	/// <summary>
	/// The sound manager in the Glb prefab: one AudioSource plays the music (_bgmDefault from the
	/// start), another the one-shot sounds. Ex_SndMgr_Filter turns its child AudioLowPassFilter on
	/// and off.
	/// </summary>
	public class SndMgr : MonoBehaviour
	{
		[SerializeField]
		private AudioClip _bgmDefault;

		private AudioSource _bgm;
		private AudioSource _snd;

		public static SndMgr Inst
		{
			get
			{
				return Glb<SndMgr>.Inst;
			}
		}

		public bool BgmMute
		{
			get
			{
				return _bgm.mute;
			}
			set
			{
				_bgm.mute = value;
			}
		}

		public bool SndMute
		{
			get
			{
				return _snd.mute;
			}
			set
			{
				_snd.mute = value;
			}
		}

		void Awake()
		{
			Glb<SndMgr>.Inst = this;
			_bgm = gameObject.AddComponent<AudioSource>();
			_snd = gameObject.AddComponent<AudioSource>();
		}

		void Start()
		{
			changeBgm( string.Empty, true, false );
		}

		/// <summary>
		/// Plays a one-shot at vol, after delay seconds when delay is above zero; nothing plays while
		/// the sounds are muted.
		/// </summary>
		public void playSnd( AudioClip clip, float delay = -1f, float vol = 1f )
		{
			if( clip == null || _snd.mute )
			{
				return;
			}

			if( delay > 0f )
			{
				this.delayCall( delay, () => _snd.PlayOneShot( clip, vol ) );
			}
			else
			{
				_snd.PlayOneShot( clip, vol );
			}
		}

		/// <summary>
		/// Plays clip as the music from its start; null stops the music.
		/// </summary>
		public void changeBgm( AudioClip clip, bool loop )
		{
			_bgm.Stop();
			_bgm.clip = clip;
			_bgm.loop = loop;
			if( clip != null )
			{
				_bgm.Play();
			}
		}

		/// <summary>
		/// bgmName is a Resources path, empty for the default music, null for the current clip.
		/// stop stops the music (the clip is kept); otherwise the music plays, from its start
		/// unless restart is false and that clip is already playing.
		/// </summary>
		public void changeBgm( string bgmName, bool loop, bool stop, bool restart = true )
		{
			if( stop )
			{
				_bgm.Stop();
				return;
			}

			AudioClip clip = (bgmName == null) ? _bgm.clip : (bgmName.Length == 0 ? _bgmDefault : Resources.Load<AudioClip>( bgmName ));
			if( restart == false && _bgm.isPlaying && _bgm.clip == clip )
			{
				return;
			}
			changeBgm( clip, loop );
		}
	}
}
