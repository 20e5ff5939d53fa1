/*
 * Translates an ASEP identifier string into a second string through a fixed table of 101 pairs,
 * where both sides of each pair are fetched from StringTable by numeric key at call time.
 * getASEPName compares its argument against each pair's key string in a fixed top-to-bottom order
 * and returns the paired string for the first match. If nothing matches, it returns the argument
 * itself, so callers always get a usable string and unknown identifiers pass straight through.
 * There is no cache and no shared state. Every call repeats the StringTable lookups, so its cost
 * grows with how far down the chain the match sits.
 */
using System.Runtime.CompilerServices;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
        /// <summary>
        /// NoInlining makes the JIT keep this as a real call instead of copying its long body into
        /// each caller; results do not depend on it. The method is static and reads nothing but its
        /// argument and StringTable, so it can be called from anywhere without setting up an ASEPs
        /// instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getASEPName(string ASEP)
        {
            // The == here is the string operator, so the test is ordinal and case-sensitive, with
            // no trimming or culture rules: an identifier differing only in letter case or
            // trailing spaces falls through to later checks and, failing all, to the pass-through
            // at the end. A null ASEP equals a table string only if the table returns null for
            // that key. Otherwise a null input matches nothing and the method returns null.
            bool flag = ASEP == StringTable.getString(22880);
            // Each flag holds a single comparison result, used once. The chain could be written as
            // direct if conditions without changing behaviour.
            if (flag)
            {
                // Whatever StringTable returns for the paired key goes back unchanged. The method
                // does not check it for null or empty, so the result is only as good as the table
                // entry.
                return StringTable.getString(22900);
            }
            // Checks run strictly in order and the first hit returns at once. If two keys ever
            // resolve to the same string, only the earlier pair can be reached. Reordering pairs
            // is therefore only safe while all key strings stay distinct.
            bool flag2 = ASEP == StringTable.getString(22920);
            if (flag2)
            {
                // Worked case: an input equal to the string at 22920 but not the one at 22880
                // fails the first test, passes this second one, and returns the string at 22938.
                // The remaining 99 comparisons are never evaluated.
                return StringTable.getString(22938);
            }
            bool flag3 = ASEP == StringTable.getString(22956);
            if (flag3)
            {
                return StringTable.getString(22992);
            }
            bool flag4 = ASEP == StringTable.getString(23040);
            if (flag4)
            {
                return StringTable.getString(23084);
            }
            bool flag5 = ASEP == StringTable.getString(23142);
            if (flag5)
            {
                return StringTable.getString(23198);
            }
            // By this point an input has cost up to eleven key lookups and comparisons. The
            // StringTable calls for result strings only happen on a match, so a miss costs one key
            // lookup per pair.
            bool flag6 = ASEP == StringTable.getString(23260);
            if (flag6)
            {
                return StringTable.getString(23324);
            }
            bool flag7 = ASEP == StringTable.getString(23396);
            if (flag7)
            {
                return StringTable.getString(23470);
            }
            bool flag8 = ASEP == StringTable.getString(23554);
            if (flag8)
            {
                return StringTable.getString(23622);
            }
            bool flag9 = ASEP == StringTable.getString(23700);
            if (flag9)
            {
                return StringTable.getString(23772);
            }
            bool flag10 = ASEP == StringTable.getString(23852);
            if (flag10)
            {
                return StringTable.getString(23932);
            }
            bool flag11 = ASEP == StringTable.getString(24022);
            if (flag11)
            {
                return StringTable.getString(24078);
            }
            bool flag12 = ASEP == StringTable.getString(24130);
            if (flag12)
            {
                return StringTable.getString(24194);
            }
            bool flag13 = ASEP == StringTable.getString(24256);
            if (flag13)
            {
                return StringTable.getString(24330);
            }
            bool flag14 = ASEP == StringTable.getString(24404);
            if (flag14)
            {
                return StringTable.getString(24472);
            }
            bool flag15 = ASEP == StringTable.getString(24540);
            if (flag15)
            {
                return StringTable.getString(24612);
            }
            // Key and result indices are plain integers passed to StringTable. Changing either
            // number in a pair changes only that pair's behaviour, provided the new key's string
            // does not duplicate an earlier key.
            bool flag16 = ASEP == StringTable.getString(24682);
            if (flag16)
            {
                return StringTable.getString(24698);
            }
            bool flag17 = ASEP == StringTable.getString(24746);
            if (flag17)
            {
                return StringTable.getString(24770);
            }
            bool flag18 = ASEP == StringTable.getString(24826);
            if (flag18)
            {
                return StringTable.getString(24854);
            }
            bool flag19 = ASEP == StringTable.getString(24914);
            if (flag19)
            {
                return StringTable.getString(24946);
            }
            bool flag20 = ASEP == StringTable.getString(24994);
            if (flag20)
            {
                return StringTable.getString(25034);
            }
            bool flag21 = ASEP == StringTable.getString(25108);
            if (flag21)
            {
                return StringTable.getString(25130);
            }
            bool flag22 = ASEP == StringTable.getString(25184);
            if (flag22)
            {
                return StringTable.getString(25218);
            }
            bool flag23 = ASEP == StringTable.getString(25286);
            if (flag23)
            {
                return StringTable.getString(25316);
            }
            bool flag24 = ASEP == StringTable.getString(25380);
            if (flag24)
            {
                return StringTable.getString(25416);
            }
            // Each of the 101 branches has the same shape: fetch a key string, compare, and on
            // equality fetch and return the paired string. None of them changes the input or has
            // any other side effect.
            bool flag25 = ASEP == StringTable.getString(25488);
            if (flag25)
            {
                return StringTable.getString(25524);
            }
            bool flag26 = ASEP == StringTable.getString(25594);
            if (flag26)
            {
                return StringTable.getString(25632);
            }
            bool flag27 = ASEP == StringTable.getString(25674);
            if (flag27)
            {
                return StringTable.getString(25700);
            }
            bool flag28 = ASEP == StringTable.getString(25730);
            if (flag28)
            {
                return StringTable.getString(25790);
            }
            bool flag29 = ASEP == StringTable.getString(25858);
            if (flag29)
            {
                return StringTable.getString(25892);
            }
            bool flag30 = ASEP == StringTable.getString(25928);
            if (flag30)
            {
                return StringTable.getString(25966);
            }
            bool flag31 = ASEP == StringTable.getString(26008);
            if (flag31)
            {
                return StringTable.getString(26044);
            }
            bool flag32 = ASEP == StringTable.getString(26082);
            if (flag32)
            {
                return StringTable.getString(26120);
            }
            bool flag33 = ASEP == StringTable.getString(26160);
            if (flag33)
            {
                return StringTable.getString(26216);
            }
            bool flag34 = ASEP == StringTable.getString(26276);
            if (flag34)
            {
                return StringTable.getString(26318);
            }
            bool flag35 = ASEP == StringTable.getString(26364);
            if (flag35)
            {
                return StringTable.getString(26396);
            }
            bool flag36 = ASEP == StringTable.getString(26430);
            if (flag36)
            {
                return StringTable.getString(26478);
            }
            bool flag37 = ASEP == StringTable.getString(26538);
            if (flag37)
            {
                return StringTable.getString(26580);
            }
            bool flag38 = ASEP == StringTable.getString(26626);
            if (flag38)
            {
                return StringTable.getString(26668);
            }
            bool flag39 = ASEP == StringTable.getString(26714);
            if (flag39)
            {
                return StringTable.getString(26764);
            }
            // A new pair can go anywhere above the final return. Its position only matters if its
            // key string collides with an existing one, in which case the higher pair wins.
            bool flag40 = ASEP == StringTable.getString(26822);
            if (flag40)
            {
                return StringTable.getString(26876);
            }
            bool flag41 = ASEP == StringTable.getString(26936);
            if (flag41)
            {
                return StringTable.getString(26976);
            }
            bool flag42 = ASEP == StringTable.getString(27020);
            if (flag42)
            {
                return StringTable.getString(27076);
            }
            bool flag43 = ASEP == StringTable.getString(27140);
            if (flag43)
            {
                return StringTable.getString(27166);
            }
            bool flag44 = ASEP == StringTable.getString(27194);
            if (flag44)
            {
                return StringTable.getString(27238);
            }
            bool flag45 = ASEP == StringTable.getString(27308);
            if (flag45)
            {
                return StringTable.getString(27340);
            }
            bool flag46 = ASEP == StringTable.getString(27374);
            if (flag46)
            {
                return StringTable.getString(27410);
            }
            bool flag47 = ASEP == StringTable.getString(27448);
            if (flag47)
            {
                return StringTable.getString(27472);
            }
            bool flag48 = ASEP == StringTable.getString(27542);
            if (flag48)
            {
                return StringTable.getString(27558);
            }
            bool flag49 = ASEP == StringTable.getString(27606);
            if (flag49)
            {
                return StringTable.getString(27628);
            }
            bool flag50 = ASEP == StringTable.getString(27650);
            if (flag50)
            {
                return StringTable.getString(27674);
            }
            bool flag51 = ASEP == StringTable.getString(27698);
            if (flag51)
            {
                return StringTable.getString(27726);
            }
            bool flag52 = ASEP == StringTable.getString(27756);
            if (flag52)
            {
                return StringTable.getString(27792);
            }
            bool flag53 = ASEP == StringTable.getString(27832);
            if (flag53)
            {
                return StringTable.getString(27870);
            }
            bool flag54 = ASEP == StringTable.getString(27912);
            if (flag54)
            {
                return StringTable.getString(27962);
            }
            // Lookups here and below are reached only after more than fifty failed comparisons.
            // Inputs handled near the bottom of the chain pay the most per call.
            bool flag55 = ASEP == StringTable.getString(28016);
            if (flag55)
            {
                return StringTable.getString(28050);
            }
            bool flag56 = ASEP == StringTable.getString(28086);
            if (flag56)
            {
                return StringTable.getString(28126);
            }
            bool flag57 = ASEP == StringTable.getString(28170);
            if (flag57)
            {
                return StringTable.getString(28222);
            }
            bool flag58 = ASEP == StringTable.getString(28278);
            if (flag58)
            {
                return StringTable.getString(28322);
            }
            bool flag59 = ASEP == StringTable.getString(28370);
            if (flag59)
            {
                return StringTable.getString(28398);
            }
            bool flag60 = ASEP == StringTable.getString(28428);
            if (flag60)
            {
                return StringTable.getString(28478);
            }
            bool flag61 = ASEP == StringTable.getString(28534);
            if (flag61)
            {
                return StringTable.getString(28582);
            }
            bool flag62 = ASEP == StringTable.getString(28634);
            if (flag62)
            {
                return StringTable.getString(28686);
            }
            bool flag63 = ASEP == StringTable.getString(28744);
            if (flag63)
            {
                return StringTable.getString(28794);
            }
            bool flag64 = ASEP == StringTable.getString(28848);
            if (flag64)
            {
                return StringTable.getString(28902);
            }
            bool flag65 = ASEP == StringTable.getString(28962);
            if (flag65)
            {
                return StringTable.getString(29000);
            }
            bool flag66 = ASEP == StringTable.getString(29042);
            if (flag66)
            {
                return StringTable.getString(29086);
            }
            bool flag67 = ASEP == StringTable.getString(29136);
            if (flag67)
            {
                return StringTable.getString(29186);
            }
            bool flag68 = ASEP == StringTable.getString(29242);
            if (flag68)
            {
                return StringTable.getString(29290);
            }
            bool flag69 = ASEP == StringTable.getString(29344);
            if (flag69)
            {
                return StringTable.getString(29402);
            }
            // Nothing is memoised between calls. A caller that translates the same identifier many
            // times repeats the full scan each time, up to 101 key lookups for an unknown value.
            bool flag70 = ASEP == StringTable.getString(29464);
            if (flag70)
            {
                return StringTable.getString(29496);
            }
            bool flag71 = ASEP == StringTable.getString(29530);
            if (flag71)
            {
                return StringTable.getString(29576);
            }
            bool flag72 = ASEP == StringTable.getString(29626);
            if (flag72)
            {
                return StringTable.getString(29652);
            }
            bool flag73 = ASEP == StringTable.getString(29680);
            if (flag73)
            {
                return StringTable.getString(29722);
            }
            bool flag74 = ASEP == StringTable.getString(29768);
            if (flag74)
            {
                return StringTable.getString(29800);
            }
            bool flag75 = ASEP == StringTable.getString(29850);
            if (flag75)
            {
                return StringTable.getString(29892);
            }
            bool flag76 = ASEP == StringTable.getString(29936);
            if (flag76)
            {
                return StringTable.getString(29976);
            }
            bool flag77 = ASEP == StringTable.getString(30022);
            if (flag77)
            {
                return StringTable.getString(30074);
            }
            bool flag78 = ASEP == StringTable.getString(30132);
            if (flag78)
            {
                return StringTable.getString(30168);
            }
            bool flag79 = ASEP == StringTable.getString(30208);
            if (flag79)
            {
                return StringTable.getString(30230);
            }
            bool flag80 = ASEP == StringTable.getString(30254);
            if (flag80)
            {
                return StringTable.getString(30280);
            }
            bool flag81 = ASEP == StringTable.getString(30308);
            if (flag81)
            {
                return StringTable.getString(30332);
            }
            bool flag82 = ASEP == StringTable.getString(30358);
            if (flag82)
            {
                return StringTable.getString(30410);
            }
            bool flag83 = ASEP == StringTable.getString(30470);
            if (flag83)
            {
                return StringTable.getString(30520);
            }
            bool flag84 = ASEP == StringTable.getString(30574);
            if (flag84)
            {
                return StringTable.getString(30626);
            }
            // Because every StringTable call happens inside this method, any exception it throws
            // for a key propagates out of getASEPName. The chain then stops, and neither a result
            // nor the fallback is returned.
            bool flag85 = ASEP == StringTable.getString(30684);
            if (flag85)
            {
                return StringTable.getString(30742);
            }
            bool flag86 = ASEP == StringTable.getString(30806);
            if (flag86)
            {
                return StringTable.getString(30844);
            }
            bool flag87 = ASEP == StringTable.getString(30884);
            if (flag87)
            {
                return StringTable.getString(30934);
            }
            bool flag88 = ASEP == StringTable.getString(30988);
            if (flag88)
            {
                return StringTable.getString(31026);
            }
            bool flag89 = ASEP == StringTable.getString(31066);
            if (flag89)
            {
                return StringTable.getString(31114);
            }
            bool flag90 = ASEP == StringTable.getString(31164);
            if (flag90)
            {
                return StringTable.getString(31208);
            }
            bool flag91 = ASEP == StringTable.getString(31272);
            if (flag91)
            {
                return StringTable.getString(31308);
            }
            bool flag92 = ASEP == StringTable.getString(31346);
            if (flag92)
            {
                return StringTable.getString(31388);
            }
            bool flag93 = ASEP == StringTable.getString(31432);
            if (flag93)
            {
                return StringTable.getString(31486);
            }
            bool flag94 = ASEP == StringTable.getString(31544);
            if (flag94)
            {
                return StringTable.getString(31574);
            }
            bool flag95 = ASEP == StringTable.getString(31628);
            if (flag95)
            {
                return StringTable.getString(31678);
            }
            bool flag96 = ASEP == StringTable.getString(31734);
            if (flag96)
            {
                return StringTable.getString(31774);
            }
            bool flag97 = ASEP == StringTable.getString(31818);
            if (flag97)
            {
                return StringTable.getString(31864);
            }
            bool flag98 = ASEP == StringTable.getString(31914);
            if (flag98)
            {
                return StringTable.getString(31962);
            }
            bool flag99 = ASEP == StringTable.getString(32014);
            if (flag99)
            {
                return StringTable.getString(32056);
            }
            bool flag100 = ASEP == StringTable.getString(32102);
            if (flag100)
            {
                return StringTable.getString(32134);
            }
            // This is the last of the 101 comparisons. An input that fails it has been tested
            // against every key string exactly once, in order.
            bool flag101 = ASEP == StringTable.getString(32168);
            if (flag101)
            {
                return StringTable.getString(32206);
            }
            // Fallback for an input matching none of the 101 keys: the argument itself is
            // returned, for example "X" comes back as "X". Callers cannot tell from the result
            // alone whether a translation happened, only by comparing it with what they passed in.
            // A null input that matched nothing comes back as null.
            return ASEP;
        }
    }
}
