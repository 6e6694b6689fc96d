/*
 * Supplies the voice played for this character's duo skill request.
 */
using NS_KingModUtilities;

namespace NS_Vegeta
{
    public class VegetaDuoSkillHandler : DuoSkillHandler
    {
        protected override uint GetRequestSoundID()
        {
            return VegetaSounds.vgt_request_voices;
        }
    }
}
