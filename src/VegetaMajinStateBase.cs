/*
 * Base for the Majin states. It fetches the MajinHandler on every peer. On the authority only, it
 * runs a timer of GetDuration() seconds that returns the state machine to its main state.
 */
using NS_KingModUtilities;
using UnityEngine;

namespace NS_Vegeta
{
	public class VegetaMajinStateBase : CharacterModSkillState
	{
		protected MajinHandler m_majinHandler;
		private Timer m_durationTimer;

		/// <summary>
		/// Subclasses override this to set their length; the base value is 0.
		/// </summary>
		protected virtual float GetDuration()
		{
			return 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_majinHandler = GetComponent<MajinHandler>();

			if (!isAuthority)
			{
				return;
			}

			m_durationTimer = new Timer(GetDuration(), OnDurationElapsed);
			m_durationTimer.Restart();
		}

		public override void Update()
		{
			base.Update();

			if (!isAuthority)
			{
				return;
			}

			m_durationTimer.Update(Time.deltaTime);
		}
	
		protected virtual void OnDurationElapsed()
		{
			outer.SetNextStateToMain();
		}
	}
}
