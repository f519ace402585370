using System;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.Examples
{
	/// <summary>
	/// An empty menu path keeps this example out of the Add Component menu.
	/// </summary>
	[AddComponentMenu("")]
	public class ActRotatorExample : MonoBehaviour
	{
		[Range(1f, 100f)]
		public float speed = 5f;

		/// <summary>
		/// Speed is degrees per second around Y, so 5 gives one turn in 72 seconds.
		/// </summary>
		void Update()
		{
			// using transform.Rotate is not cheat-safe and
			// can be easily reversed by cheater
			transform.Rotate(0, speed*Time.deltaTime, 0);
		}
	}
}
