/*
 * Holds a fixed set of named 32-bit unsigned id values in one static class, with no methods,
 * lookup or mutable state. Callers read a field by name and pass its number on. Nothing here
 * checks or maps a value, so each number is the whole contract and must be kept exactly as
 * written.
 */
namespace NS_Vegeta {
    /// <summary>
    /// Being static, the class cannot be instantiated. Its fields are set once by the type
    /// initializer before first use and cannot be reassigned afterwards.
    /// </summary>
    public static class VegetaSounds {

        /// <summary>
        /// The fields are static readonly rather than const, so other assemblies read each value at
        /// run time instead of copying it in at build time. A changed number therefore reaches them
        /// without recompiling them.
        /// </summary>
        public static readonly uint vgt_babidi_commands = 2533676263u;
        /// <summary>
        /// The type is uint because many values exceed int.MaxValue. Cast unchecked to int, this
        /// one would become 3188609280 − 4294967296 = −1106358016, so callers should stay on uint.
        /// </summary>
        public static readonly uint vgt_babidi_laugh = 3188609280u;
        public static readonly uint vgt_bigbangattack_charge = 3605622524u;
        public static readonly uint vgt_bigbangattack_fire = 2187266148u;
        public static readonly uint vgt_bigbangattack_start = 2007425836u;
        public static readonly uint vgt_bigbangattack_voices = 114655025u;
        public static readonly uint vgt_charge_voices = 477691319u;
        public static readonly uint vgt_continuous_ki_blast_voice = 1990820001u;
        public static readonly uint vgt_death_voices = 3224098131u;
        public static readonly uint vgt_final_flash_voices = 1242559456u;
        public static readonly uint vgt_final_flash_voices_start = 3277245197u;
        public static readonly uint vgt_finalexplosion_charge = 610982473u;
        public static readonly uint vgt_finalexplosion_explode = 1670193556u;
        public static readonly uint vgt_finalexplosion_scream = 2575076482u;
        public static readonly uint vgt_finalexplosion_speech = 596247559u;
        public static readonly uint vgt_finalflash_charge = 3628013892u;
        public static readonly uint vgt_finalflash_fire = 485013804u;
        public static readonly uint vgt_finalshineattack_charge = 1862914649u;
        /// <summary>
        /// Fields are listed alphabetically by name, and their numbers follow no order: this one is
        /// 591698 while others pass four billion. New entries can go anywhere without affecting the
        /// rest.
        /// </summary>
        public static readonly uint vgt_finalshineattack_charge_voice = 591698u;
        public static readonly uint vgt_finalshineattack_fire_loop = 3377523394u;
        public static readonly uint vgt_finalshineattack_fire_voice = 3090579318u;
        public static readonly uint vgt_first_assj = 707038349u;
        public static readonly uint vgt_first_ssb = 3643110018u;
        public static readonly uint vgt_first_ssbe = 1475560131u;
        public static readonly uint vgt_first_ssg = 3643110023u;
        public static readonly uint vgt_first_ssj = 3643110026u;
        public static readonly uint vgt_first_ssj4 = 1609781002u;
        public static readonly uint vgt_galaxybreaker_charge = 3068212200u;
        public static readonly uint vgt_galaxybreaker_charge_voices = 2315144106u;
        public static readonly uint vgt_galaxybreaker_fire = 1940404880u;
        public static readonly uint vgt_galickgun_charge_voices = 2786114141u;
        public static readonly uint vgt_galickgun_fire = 2015739045u;
        public static readonly uint vgt_galickgun_fire_voices = 1918534825u;
        public static readonly uint vgt_galickgun_voices = 4052434180u;
        public static readonly uint vgt_long_yell = 1887205882u;
        public static readonly uint vgt_long_yell_2 = 3357775153u;
        public static readonly uint vgt_majin_pains = 2746776166u;
        /// <summary>
        /// The _0, _1 and _2 series is declared as separate fields, not an array, so code that
        /// picks one by index must name each field itself. Adding a _3 needs its own field and
        /// value.
        /// </summary>
        public static readonly uint vgt_majin_reject_0 = 3050838123u;
        public static readonly uint vgt_majin_reject_1 = 3050838122u;
        public static readonly uint vgt_majin_reject_2 = 3050838121u;
        /// <summary>
        /// _FINAL does not continue the count of the three fields above, and its value is not
        /// adjacent to theirs.
        /// </summary>
        public static readonly uint vgt_majin_reject_FINAL = 132106747u;
        public static readonly uint vgt_medium_yell = 165364411u;
        public static readonly uint vgt_niagrapummel_attack_voice = 495090941u;
        public static readonly uint vgt_niagrapummel_start = 1730665182u;
        public static readonly uint vgt_niagrapummel_start_voices = 2294533712u;
        /// <summary>
        /// This series, like the one above, is three separate fields with no shared container.
        /// </summary>
        public static readonly uint vgt_primary_swing_voices_0 = 681430519u;
        public static readonly uint vgt_primary_swing_voices_1 = 681430518u;
        public static readonly uint vgt_primary_swing_voices_2 = 681430517u;
        public static readonly uint vgt_prominenceflash_charge_voice = 3946689939u;
        public static readonly uint vgt_prominenceflash_fire_voice = 3600942251u;
        public static readonly uint vgt_rapid_fire_yells = 1341621874u;
        public static readonly uint vgt_readyup_voice = 689367012u;
        public static readonly uint vgt_request_voices = 619706672u;
        public static readonly uint vgt_sassy_0 = 1884581431u;
        public static readonly uint vgt_sassy_death = 1455202121u;
        public static readonly uint vgt_supergalickgun_voice = 2362134512u;
        public static readonly uint vgt_vegeta_select = 2576130380u;
        public static readonly uint vgt_win_voice = 1314267604u;
    }
}
