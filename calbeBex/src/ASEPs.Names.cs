using System.Runtime.CompilerServices;

namespace calbeBex
{
    /// <summary>
    /// Maps an autostart location identifier to its display name. It is a fixed table written as an
    /// if chain, and it holds no state, so concurrent callers do not interfere with each other.
    /// </summary>
    internal sealed partial class ASEPs
    {
        /// <summary>
        /// Keeps this method out of its callers' bodies, so it always appears as its own frame. Do
        /// not drop the attribute without checking whatever depends on that frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getASEPName(string ASEP)
        {
            // Each check uses string ==, which is an ordinal, case-sensitive comparison of the
            // whole string. An identifier that differs only in case, or that has extra whitespace,
            // matches nothing and falls through to the final return. A null ASEP never equals a
            // non-null string, so null goes through every check and comes back as null without
            // throwing.
            bool flag = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(22880);
            // The checks run top to bottom and the first equal key wins. If two keys ever resolve
            // to the same string, only the earlier pair can be reached. When adding or reordering
            // pairs, keep the keys distinct, or the later display name is silently shadowed.
            if (flag)
            {
                // Each key argument is paired with the result argument that follows it. Across the
                // table the result argument is always greater than its key argument and smaller
                // than the next key, so each pair sits between its neighbours in the same numeric
                // sequence. A new pair must keep a key and its result together, or identifiers get
                // the wrong name.
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(22900);
            }
            // Each key is produced again by a call on every invocation, not cached. The cost
            // therefore grows with the number of checks made before a match. An unknown identifier
            // pays for all 101 key lookups and comparisons before falling through.
            bool flag2 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(22920);
            if (flag2)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(22938);
            }
            // The same pattern repeats for every entry: compare against a key, and return the
            // paired display name on a match. The flag locals exist only to hold each comparison
            // result.
            bool flag3 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(22956);
            if (flag3)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(22992);
            }
            bool flag4 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23040);
            if (flag4)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23084);
            }
            bool flag5 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23142);
            if (flag5)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23198);
            }
            bool flag6 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23260);
            if (flag6)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23324);
            }
            bool flag7 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23396);
            if (flag7)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23470);
            }
            bool flag8 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23554);
            if (flag8)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23622);
            }
            bool flag9 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23700);
            if (flag9)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23772);
            }
            bool flag10 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23852);
            if (flag10)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(23932);
            }
            bool flag11 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24022);
            if (flag11)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24078);
            }
            bool flag12 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24130);
            if (flag12)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24194);
            }
            bool flag13 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24256);
            if (flag13)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24330);
            }
            bool flag14 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24404);
            if (flag14)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24472);
            }
            bool flag15 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24540);
            if (flag15)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24612);
            }
            // The gaps between successive arguments vary, for example 24682 to 24698 is 16 and
            // 24698 to 24746 is 48. The arguments are therefore not evenly spaced, so a missing
            // pair cannot be inferred from the numbers alone.
            bool flag16 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24682);
            if (flag16)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24698);
            }
            bool flag17 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24746);
            if (flag17)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24770);
            }
            bool flag18 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24826);
            if (flag18)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24854);
            }
            bool flag19 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24914);
            if (flag19)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24946);
            }
            bool flag20 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(24994);
            if (flag20)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25034);
            }
            bool flag21 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25108);
            if (flag21)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25130);
            }
            bool flag22 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25184);
            if (flag22)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25218);
            }
            bool flag23 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25286);
            if (flag23)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25316);
            }
            bool flag24 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25380);
            if (flag24)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25416);
            }
            bool flag25 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25488);
            if (flag25)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25524);
            }
            bool flag26 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25594);
            if (flag26)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25632);
            }
            bool flag27 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25674);
            if (flag27)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25700);
            }
            bool flag28 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25730);
            if (flag28)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25790);
            }
            bool flag29 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25858);
            if (flag29)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25892);
            }
            bool flag30 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25928);
            if (flag30)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(25966);
            }
            bool flag31 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26008);
            if (flag31)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26044);
            }
            bool flag32 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26082);
            if (flag32)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26120);
            }
            bool flag33 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26160);
            if (flag33)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26216);
            }
            bool flag34 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26276);
            if (flag34)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26318);
            }
            bool flag35 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26364);
            if (flag35)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26396);
            }
            bool flag36 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26430);
            if (flag36)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26478);
            }
            bool flag37 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26538);
            if (flag37)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26580);
            }
            bool flag38 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26626);
            if (flag38)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26668);
            }
            bool flag39 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26714);
            if (flag39)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26764);
            }
            bool flag40 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26822);
            if (flag40)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26876);
            }
            bool flag41 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26936);
            if (flag41)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(26976);
            }
            bool flag42 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27020);
            if (flag42)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27076);
            }
            bool flag43 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27140);
            if (flag43)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27166);
            }
            bool flag44 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27194);
            if (flag44)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27238);
            }
            bool flag45 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27308);
            if (flag45)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27340);
            }
            bool flag46 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27374);
            if (flag46)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27410);
            }
            bool flag47 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27448);
            if (flag47)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27472);
            }
            // Each pair's result argument is whatever follows its key argument (here 27542 then
            // 27558). A replacement pair must use the argument that actually belongs to its
            // intended string.
            bool flag48 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27542);
            if (flag48)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27558);
            }
            bool flag49 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27606);
            if (flag49)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27628);
            }
            bool flag50 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27650);
            if (flag50)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27674);
            }
            bool flag51 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27698);
            if (flag51)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27726);
            }
            bool flag52 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27756);
            if (flag52)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27792);
            }
            bool flag53 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27832);
            if (flag53)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27870);
            }
            bool flag54 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27912);
            if (flag54)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(27962);
            }
            bool flag55 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28016);
            if (flag55)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28050);
            }
            bool flag56 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28086);
            if (flag56)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28126);
            }
            bool flag57 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28170);
            if (flag57)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28222);
            }
            bool flag58 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28278);
            if (flag58)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28322);
            }
            bool flag59 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28370);
            if (flag59)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28398);
            }
            bool flag60 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28428);
            if (flag60)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28478);
            }
            bool flag61 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28534);
            if (flag61)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28582);
            }
            bool flag62 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28634);
            if (flag62)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28686);
            }
            bool flag63 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28744);
            if (flag63)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28794);
            }
            bool flag64 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28848);
            if (flag64)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28902);
            }
            bool flag65 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(28962);
            if (flag65)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29000);
            }
            bool flag66 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29042);
            if (flag66)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29086);
            }
            bool flag67 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29136);
            if (flag67)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29186);
            }
            bool flag68 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29242);
            if (flag68)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29290);
            }
            bool flag69 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29344);
            if (flag69)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29402);
            }
            bool flag70 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29464);
            if (flag70)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29496);
            }
            bool flag71 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29530);
            if (flag71)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29576);
            }
            bool flag72 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29626);
            if (flag72)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29652);
            }
            bool flag73 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29680);
            if (flag73)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29722);
            }
            bool flag74 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29768);
            if (flag74)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29800);
            }
            bool flag75 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29850);
            if (flag75)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29892);
            }
            bool flag76 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29936);
            if (flag76)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(29976);
            }
            bool flag77 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30022);
            if (flag77)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30074);
            }
            bool flag78 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30132);
            if (flag78)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30168);
            }
            bool flag79 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30208);
            if (flag79)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30230);
            }
            bool flag80 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30254);
            if (flag80)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30280);
            }
            bool flag81 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30308);
            if (flag81)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30332);
            }
            bool flag82 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30358);
            if (flag82)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30410);
            }
            bool flag83 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30470);
            if (flag83)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30520);
            }
            bool flag84 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30574);
            if (flag84)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30626);
            }
            bool flag85 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30684);
            if (flag85)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30742);
            }
            bool flag86 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30806);
            if (flag86)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30844);
            }
            bool flag87 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30884);
            if (flag87)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30934);
            }
            bool flag88 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(30988);
            if (flag88)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31026);
            }
            bool flag89 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31066);
            if (flag89)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31114);
            }
            bool flag90 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31164);
            if (flag90)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31208);
            }
            bool flag91 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31272);
            if (flag91)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31308);
            }
            bool flag92 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31346);
            if (flag92)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31388);
            }
            bool flag93 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31432);
            if (flag93)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31486);
            }
            bool flag94 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31544);
            if (flag94)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31574);
            }
            bool flag95 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31628);
            if (flag95)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31678);
            }
            bool flag96 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31734);
            if (flag96)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31774);
            }
            bool flag97 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31818);
            if (flag97)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31864);
            }
            bool flag98 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31914);
            if (flag98)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(31962);
            }
            bool flag99 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(32014);
            if (flag99)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(32056);
            }
            // This is the last known pair. New identifiers can be added below it, before the final
            // return. Placing them after that return would make them unreachable.
            bool flag100 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(32102);
            if (flag100)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(32134);
            }
            bool flag101 = ASEP == e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(32168);
            if (flag101)
            {
                return e3nXyWx54eXrMCJOPu.eAcKHQHop2SvdpjExo.eNADsmHma(32206);
            }
            // Any identifier not in the table, including an empty string unless a key resolves to
            // one, is returned exactly as given. Callers can therefore always show the result, but
            // cannot tell a known name from an unknown raw identifier by the return value alone.
            return ASEP;
        }
    }
}
