/*
 * Plays a 2.1-second Majin suffer animation, networked from the authority; afterwards the base
 * timer returns to the main state.
 */
using NS_KingModUtilities;
using UnityEngine;

namespace NS_Vegeta
{
	public class VegetaMajinSuffer : VegetaMajinStateBase
	{
		private const string m_majinSufferAnimationStateName = "Majin_Suffer_0";

		protected override float GetDuration()
		{
			return 2.1f;
		}

		public override void OnEnter()
		{
			base.OnEnter();

			if (!isAuthority)
			{
				return;
			}

			// When grounded, the suffer clip takes slot 0 and UpperIdle slot 1; when airborne,
			// Idle takes slot 0 and the suffer clip slot 1.
			GetNetworkHandler().PlayAnimationNetworked(characterDirection, characterMotor.isGrounded ? "UpperIdle" : "Idle", 0.1f, characterMotor.isGrounded ? 1 : 0);
			GetNetworkHandler().PlayAnimationNetworked(characterDirection, m_majinSufferAnimationStateName, 0.1f, !characterMotor.isGrounded ? 1 : 0);
		}
	}
}
