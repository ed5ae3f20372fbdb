// Replacement for the AppSoftware.LicenceEngine (PKV key check) plug-in: the check always refuses; no key is ever accepted.
namespace AppSoftware.LicenceEngine.Common
{
    public class KeyByteSet
    {
        public KeyByteSet(int keyByteNo, byte keyByteA, byte keyByteB, byte keyByteC)
        {
            KeyByteNo = keyByteNo;
            KeyByteA = keyByteA;
            KeyByteB = keyByteB;
            KeyByteC = keyByteC;
        }

        public int KeyByteNo { get; }
        public byte KeyByteA { get; }
        public byte KeyByteB { get; }
        public byte KeyByteC { get; }
    }
}

namespace AppSoftware.LicenceEngine.KeyVerification
{
    using AppSoftware.LicenceEngine.Common;

    public enum PkvLicenceKeyResult { KeyInvalid, KeyOK, KeyBlackListed, KeyPhony }

    public class PkvKeyCheck
    {
        public PkvLicenceKeyResult CheckKey(string key, KeyByteSet[] keyByteSetsToCheck, int totalKeyByteSets, string[] blackListedSeeds = null) =>
            PkvLicenceKeyResult.KeyInvalid;
    }
}
