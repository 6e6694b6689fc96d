/*
 * Describes this character's transformations to the shared system: it names the skill each
 * transformation ID unlocks and adds character-specific entries to the base modifier.
 */
using NS_KingModUtilities;

namespace NS_Vegeta
{
    public class VegetaTransformationData : CharacterTransformationData
    {
        /// <summary>
        /// IDs are matched exactly; paired IDs share a skill, and any unlisted ID yields the string
        /// None. Example: TSuperSaiyanGod3 gives Prominence Flash and TSuperSaiyan4 gives Final
        /// Shine Attack.
        /// </summary>
        public override string GetTransformationSkillName(string transformationSkillNameID)
        {
            switch (transformationSkillNameID)
            {
                case "TSuperSaiyan":
                    return BigBangAttackSkill.SkillName;
                case "TAscendedSuperSaiyan":
                    return "Final Flash";
                case "TSuperSaiyan2":
                    return FinalExplosionSkill.SkillName;
                case "TSuperSaiyan3":
                    return "Final Flash";
                case "TSuperSaiyanGod":
                case "TSuperSaiyanGod3":
                    return "Prominence Flash";
                case "TSuperSaiyanBlue":
                case "TSuperSaiyanBlue3":
                    return NiagraPummelSkill.SkillName;
                case "TSuperSaiyanBlueEvolved":
                case "TSuperSaiyanBlueEvolved3":
                    return FullPowerFinalExplosionSkill.SkillName;
                case "TSuperSaiyan4":
                    return "Final Shine Attack";
            }

            return "None";
        }

        public override TModifier GetTransformationModifier()
        {
            // Starts from the base modifier and appends four entries: damage and armor from
            // PercentToMult(10), a charge entry of 0.1, and the mastery unlock entry with 0 and
            // 1.25.
            TModifier tModifier = base.GetTransformationModifier();

            tModifier.AddElement("m_damagePercentBonus", KingUtil.PercentToMult(10f), 1f);
            tModifier.AddElement("m_armorPercentBonus", KingUtil.PercentToMult(10f), 1f);
            tModifier.AddElement("m_chargeMultMod", 0.1f, 1f);
            tModifier.AddElement("m_totalMasteryLevelsToUnlock", 0f, 1.25f);

            return tModifier;
        }
    }
}
