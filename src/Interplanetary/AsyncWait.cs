using System.Collections;
using UnityEngine;

namespace Interplanetary {

	/// <summary>
	/// Calls back after a wait, without holding up the caller. The wait runs as a coroutine of a hidden object that
	/// outlives scene loads, so the callback comes on the main thread, in game time.
	/// </summary>
	public class AsyncWait : MonoBehaviour {

		private static AsyncWait s_runner;

		/// <summary>
		/// Calls the callback once, the given number of seconds from now.
		/// </summary>
		public static void Wait( float seconds, WaitCallback callback ) {

			if( s_runner == null ) {
				GameObject runnerObject = new GameObject( "AsyncWait" );
				DontDestroyOnLoad( runnerObject );
				s_runner = runnerObject.AddComponent<AsyncWait>();
			}
			s_runner.StartCoroutine( waitAndCall( seconds, callback ) );
		}

		private static IEnumerator waitAndCall( float seconds, WaitCallback callback ) {

			yield return new WaitForSeconds( seconds );
			callback();
		}
	}
}
