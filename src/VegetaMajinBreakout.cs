/*
 * Runs an 8-second Majin breakout on the authoritative client. On entry it starts a looping charge
 * sound, plays networked sounds and animations, applies immunity and starts a 6.3s timer. When
 * that timer fires, its callback stops the loop, adds a transformation burst and starts a 1.5s
 * message timer. Both timers advance only from Update on the authority.
 */
using KinematicCharacterController;
using NS_KingModUtilities;
using R2API.Networking;
using R2API.Utils;
using UnityEngine;

namespace NS_Vegeta
{
	public class VegetaMajinBreakout : VegetaMajinStateBase
	{
		/// <summary>
		/// Handle returned by PlaySoundEvent for the looping charge sound; PostMajinBreakout passes
		/// it by ref to StopSoundEvent to end the loop.
		/// </summary>
		private uint m_currentMajinBreakoutSoundEvent;
		private const string m_majinBreakoutAnimationStateName = "Majin_Breakout_0";

		private Timer m_breakoutTimer;
		private Timer m_messageTimer;

		protected override float GetDuration()
		{
			return 8.0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();

			if (!isAuthority)
			{
				return;
			}

			// The loop is played through MainPlugin rather than the network handler, unlike the
			// one-shot sounds below.
			m_currentMajinBreakoutSoundEvent = MainPlugin.PlaySoundEvent(gameObject, BaseSounds.kicharge_loop, 100);
			GetNetworkHandler().PlaySoundNetworked(gameObject, BaseSounds.kicharge_start, 100, false);
			GetNetworkHandler().PlaySoundNetworked(gameObject, VegetaSounds.vgt_majin_reject_FINAL, 100, true);

			TeleportToGround_Hack();
			
			// Immunity lasts 10s, longer than the 8s state, so it covers the whole breakout
			// including its end.
			GetNetworkHandler().ApplyBuffNetworked(gameObject, RoR2.RoR2Content.Buffs.Immune.buffIndex, 10.0f);
			GetNetworkHandler().PlayAnimationNetworked(characterDirection, m_majinBreakoutAnimationStateName, 0.1f, 0);
			GetNetworkHandler().PlayAnimationNetworked(characterDirection, "UpperIdle", 0f, 1);
			MainPlugin.CreateCameraShake(transform.position, 6.3f, 100f, 0.35f, 180f, 0f);
			MainPlugin.SpawnFX(BaseAssets.EmpoweredKiChargeFX, transform.position, Quaternion.identity, 6.3f);
			// 6.3s matches the camera shake and charge FX length above, so the burst lands as
			// those effects end.
			m_breakoutTimer = new Timer(6.3f, PostMajinBreakout);
			m_breakoutTimer.Restart();

			// Left unstarted here; PostMajinBreakout restarts it, so the text appears at 6.3s +
			// 1.5s = 7.8s, just before the 8s base timer leaves the state.
			m_messageTimer = new Timer(1.5f, PostMajinBreakoutMessage);
		}

		public override void Update()
		{
			base.Update();

			if (!isAuthority)
			{
				return;
			}

			// Timers exist only on the authority, which is why non-authority peers return above.
			m_breakoutTimer.Update(Time.deltaTime);
			m_messageTimer.Update(Time.deltaTime);
		}

		private void PostMajinBreakout()
		{
			GetNetworkHandler().PlaySoundNetworked(gameObject, BaseSounds.transformation, 100, false);
			MainPlugin.StopSoundEvent(ref m_currentMajinBreakoutSoundEvent);
			MainPlugin.SpawnFX(VegetaAssets.BigBangAttackExplosionFX, transform.position, Quaternion.identity, 3f);
			MainPlugin.CreateCameraShake(transform.position, 2.5f, 100f, 0.65f, 180f, 0f, true);

			m_messageTimer.Restart();
		}

		private void PostMajinBreakoutMessage()
		{
			MainPlugin.GetPopUpTextHandler().AddNewPopUpText("The evil vanishes, but the power remains...");
		}
	}
}
