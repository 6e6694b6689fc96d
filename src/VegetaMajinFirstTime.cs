/*
 * Runs the 4-second first Majin transformation on the authoritative client. It triggers a short
 * suffer through the MajinHandler, plays the laugh and the transformation animations, and grants
 * immunity for the whole state. At 2.6s a timer adds the transformation sound and an aura effect,
 * then starts the message timer. Both timers advance only in Update on the authority.
 */
using KinematicCharacterController;
using NS_KingModUtilities;
using R2API.Networking;
using R2API.Utils;
using UnityEngine;

namespace NS_Vegeta
{
	public class VegetaMajinFirstTime : VegetaMajinStateBase
	{
		private Timer m_transformTimer;
		private Timer m_messageTimer;

		protected override float GetDuration()
		{
			return 4f;
		}

		public override void OnEnter()
		{
			base.OnEnter();

			if (!isAuthority)
			{
				return;
			}

			m_majinHandler.TriggerSuffer(0.3f, false, false);

			MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_babidi_laugh, 100);

			GetNetworkHandler().PlayAnimationNetworked(characterDirection, "Majin_Transform_0", 0.1f, 0);
			GetNetworkHandler().PlayAnimationNetworked(characterDirection, "UpperIdle", 0f, 1);
			// Immunity length comes from GetDuration, so it ends together with the state at 4s.
			GetNetworkHandler().ApplyBuffNetworked(gameObject, RoR2.RoR2Content.Buffs.Immune.buffIndex, GetDuration());
			MainPlugin.CreateCameraShake(transform.position, 3.8f, 100f, 0.25f, 180f, 0f);
			m_transformTimer = new Timer(2.6f, OnMajinFirstActivatedTransformed);
			m_transformTimer.Restart();

			// Not started here; OnMajinFirstActivatedTransformed restarts it, so the messages
			// appear at 2.6s + 1.2s = 3.8s, before the 4s state ends and stops updating.
			m_messageTimer = new Timer(1.2f, OnMajinFirstActivatedTransformedMessage);
		}

		public override void Update()
		{
			base.Update();

			if (!isAuthority)
			{
				return;
			}

			// Non-authority peers return above, because OnEnter creates these timers only on the
			// authority.
			m_transformTimer.Update(Time.deltaTime);
			m_messageTimer.Update(Time.deltaTime);
		}

		private void OnMajinFirstActivatedTransformed()
		{
			GetNetworkHandler().PlaySoundNetworked(gameObject, BaseSounds.transformation, 100, false);
			GameObject fx = MainPlugin.SpawnFX(VegetaAssets.AuraStart_Majin_FX, transform.position, Quaternion.identity, 3f);

			// SpawnFX may return no object, so parenting is skipped in that case.
			if (fx)
			{
				// Parenting to the root makes the aura follow the character instead of staying at
				// the spawn point.
				fx.transform.SetParent(transform.root);
			}

			m_messageTimer.Restart();
		}

		private void OnMajinFirstActivatedTransformedMessage()
		{
			MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Majin power gained...");
			MainPlugin.GetPopUpTextHandler().AddNewPopUpText("But at a price...");
		}
	}
}
