/*
 * Adds this character's voices to transformation events and doubles the base time-based mastery
 * experience multiplier.
 */
using NS_KingModUtilities;
using UnityEngine;

namespace NS_Vegeta
{
    public class VegetaTransformationHandler : TransformationHandler
    {
        /// <summary>
        /// Picks the first-time voice by the state's display name, so renaming a state changes
        /// which line plays. Names not listed leave the ID at 0, which is still passed to
        /// PlaySoundNetworked. A null state plays nothing.
        /// </summary>
        protected override void OnTransformedFirstTime(MainTransformationState mTState)
        {
            if (mTState != null)
            {
                uint randomVoiceID = 0;

                switch (mTState.GetName())
                {
                    case "Super Saiyan":
                        randomVoiceID = VegetaSounds.vgt_first_ssj;
                        break;
                    case "Ascended Super Saiyan":
                        randomVoiceID = VegetaSounds.vgt_first_assj;
                        break;
                    case "Super Saiyan God":
                        randomVoiceID = VegetaSounds.vgt_first_ssg;
                        break;
                    case "Super Saiyan Blue":
                        randomVoiceID = VegetaSounds.vgt_first_ssb;
                        break;
                    case "Super Saiyan Blue Evolved":
                        randomVoiceID = VegetaSounds.vgt_first_ssbe;
                        break;
                    case "Super Saiyan 4":
                        randomVoiceID = VegetaSounds.vgt_first_ssj4;
                        break;
                }

                GetNetworkHandler().PlaySoundNetworked(gameObject, randomVoiceID, 100, true);
            }
        }

        protected override void OnStartTransforming(MainTransformationState mTState)
        {
            // Every transformation start plays this same yell, whatever state is passed in.
            GetNetworkHandler().PlaySoundNetworked(gameObject, VegetaSounds.vgt_medium_yell, 100, true);
        }

        protected override float GetMasteryTimeExperienceMult()
        {
            // Example: a base multiplier of 1.5 becomes 3.
            return base.GetMasteryTimeExperienceMult() * 2f;
        }
    }
}
