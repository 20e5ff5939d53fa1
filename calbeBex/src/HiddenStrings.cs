// STAND-IN: the code hides its own strings behind these look-ups and their tables are not part of
// the source. By the project rules they decode nothing: each hands back its key as text (an id as
// its digits, a constant as its name, a token unchanged). A call site therefore sees the key where
// the original literal would stand.
using System;

namespace calbeBex
{
    internal static class StringTable
    {
        internal static string getString(int id)
        {
            return id.ToString();
        }
    }

    internal static class StringDecryptor
    {
        internal static string Decrypt(int id)
        {
            return id.ToString();
        }
    }

    internal sealed partial class ASEPs
    {
        internal static string ParseER(string token)
        {
            return token;
        }
    }

    internal static partial class Exclusions
    {
        internal static string DecryptString(string token)
        {
            return token;
        }
    }
}

namespace Reason
{
    internal static partial class StringCrypt
    {
        internal enum EncryptionTypes { def }

        internal enum Constants
        {
            CVKSKWJKSHKKKSZX, DHSJHKKKKKLLL, DSHDSHKILYIEWEURYWIWD, FYWHKLLJJQHLLPPE, HASHJKKSJDJHSLL, HDUWBAOWJKMSCTTYYQII,
            HGHGUEIIROWIJLKLLJJ, HJKKLILKAAKLOOOUUYYHJJJ, HJUYLISIEIRURNMVSJJF, HSJDHJHGSD, HWGSAMSHKJL, ISBKKJDHFUKL,
            ISJJHKSDFKSH, ISJJHKSDFKSH_REQ, JFHHSHJFHKSKHHSJEERI, JHHKSHFDJSKLS, JHSHDJHSDFJKS, JJKSHFHSUHKJDFHKJSD, JJLSDHJHS,
            JKDFTSHHKHDSYERUYIGI, JKHSJKKLDKSNS, JKKKSSJWJS, JKKSMNSKHKLSHHKSD, JKSDJKJKLSDFKLLMMM, JSHJKSJHSKHKJHSDFI,
            KDJDSJKKSHKLDX, KDJGJKSGGSFFGGT, KDJJSHFHGHSZX, KFHSJIHSJDFJSKL, KKKSLDHSD, KKSHHDHXCXOEIREPPOOZASDHKKZXMSASNMC,
            KLJHHSHKDHSJHHKHS, KSDJHDDUOEWWUEJDHSQPP, KSDKHKJHSSDJHK, KSHKJKSHDHJSDK, KSJDHLLSJKJKSAAAM, KSJISJKHSLMKKJ,
            LJJHSDYEUEIURIBMZXHAZ, LJSDHJKSJHSDSKLL, LLJIEIJSSJKFJLE, LLJIEIJSSJKFJLU, LLJSKDOOWUUUELJJDJJD, LLLJGJKHHSHDSS,
            LSJKDSJHKSHDHS, MNCIUWURVMNXASTTLQMZ, NBSDFJHXZSDKDFSASMA, NHSKHSHDHKJHSD, NKNSEIRIRWKLLZZ, NKNSYYSKLIEIYEIUUURURLJJDF,
            PHJHJHHHSHJS, PHJJLLLISIEIRURGHKKBBJ, PPLQSHDKJKSKKWOOQNSKQMMMPZMSKKKQM, PYSHNHJDKHCJKSD, QHKLLLLISIEIRURGHKKBBJ,
            QKDNKPQJFHMKKKSIHDHE, QKDNKPQJFHSDHSDHHHKSDHDF, QQQLAAAOSIEIRUREIPCMD, SGJJJTIWURUEURHDUE, SHHJSRDFGWE,
            SJNHSJYTSIEIRURUEUYD, SKDHDFHKHWIURILSJF, SKNHSHKJSKSHBZYYKLLLLKA, SSKJJHJKSYYSBVBNJJKSJJHWEUWIHLLMNA, VCSJJKSHSYSHJKS,
            WYHHHLDKLIU, YHDHSJHHSHSDN, YSDFHGHGDHSDFH, YURSYSYSHDSKJD, YYLADSLKEURURMZNJKQYEIWPP, YYSHHDHSGW
        }

        internal static string Decrypt(Constants constant, EncryptionTypes type)
        {
            return constant.ToString();
        }
    }
}
