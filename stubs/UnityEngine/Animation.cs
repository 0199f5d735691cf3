// Stand-in for Unity's legacy Animation (plain state: the host gives it no clips, so no clip plays; nothing is animated).
namespace UnityEngine {

	public sealed class Animation : Behaviour {
		public bool isPlaying {
			get { return false; }
		}

		/// <summary>Starts the default clip; false when there is none (here, always).</summary>
		public bool Play() {
			return false;
		}

		/// <summary>Starts the named clip; false when there is no clip of that name (here, always).</summary>
		public bool Play(string animation) {
			return false;
		}
	}
}
