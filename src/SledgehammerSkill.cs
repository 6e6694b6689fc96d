namespace NS_Vegeta
{
    /// <summary>
    /// A slow, heavy close blow that knocks the target away.
    /// </summary>
    public class SledgehammerSkill : VegetaChargedSkillState
    {
        public static string GetSkillDescription()
        {
            return "Wind up and smash a close enemy for 600% damage, knocking it away.";
        }

        protected override float ChargeTime => 0.4f;
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_long_yell_2 };

        protected override void FireShot(int shotIndex)
        {
            FireBlastShot(null, 2.5f, 5f, 6f, 2000f);
        }
    }
}
