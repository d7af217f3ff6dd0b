/*
 * Checks the extension methods that turn PBX states into headset states, controller types into
 * library file names, and a native GUID struct into a Guid, including how undefined enum values
 * fall back.
 */
using System;
using Xunit;

namespace HeadSets.HeadSetManagers.Tests
{
    public class HeadSetManagerExtensionTests
    {
        /// <summary>
        /// RingerOff still shows the headset as ringing (Incoming), and an undefined value such as
        /// 99 falls back to Idle.
        /// </summary>
        [Theory]
        [InlineData(PbxPhoneStatus.Outgoing, HeadSetPhoneStatus.Outgoing)]
        [InlineData(PbxPhoneStatus.Incoming, HeadSetPhoneStatus.Incoming)]
        [InlineData(PbxPhoneStatus.Talking, HeadSetPhoneStatus.Talking)]
        [InlineData(PbxPhoneStatus.RingerOff, HeadSetPhoneStatus.Incoming)]
        [InlineData(PbxPhoneStatus.Idle, HeadSetPhoneStatus.Idle)]
        [InlineData((PbxPhoneStatus)99, HeadSetPhoneStatus.Idle)]
        public void PhoneStatusMapsToHeadSetPhoneStatus(PbxPhoneStatus pbx, HeadSetPhoneStatus expected)
        {
            Assert.Equal(expected, pbx.ToHeadSetStatus());
        }

        /// <summary>
        /// An undefined mute value maps to Mute, not Unmute.
        /// </summary>
        [Theory]
        [InlineData(PbxMuteStatus.Unmute, HeadSetMuteStatus.Unmute)]
        [InlineData(PbxMuteStatus.Mute, HeadSetMuteStatus.Mute)]
        [InlineData((PbxMuteStatus)99, HeadSetMuteStatus.Mute)]
        public void MuteStatusMapsToHeadSetMuteStatus(PbxMuteStatus pbx, HeadSetMuteStatus expected)
        {
            Assert.Equal(expected, pbx.ToHeadSetStatus());
        }

        /// <summary>
        /// An undefined controller type gives an empty file name instead of throwing.
        /// </summary>
        [Theory]
        [InlineData(HeadSetControllerType.Jabra, "JabraHeadSet.dll")]
        [InlineData(HeadSetControllerType.Plantronics, "PlantronicsHeadSet.dll")]
        [InlineData(HeadSetControllerType.Sennheiser, "SennheiserHeadSet.dll")]
        [InlineData((HeadSetControllerType)99, "")]
        public void ControllerTypeNamesItsDll(HeadSetControllerType type, string expected)
        {
            Assert.Equal(expected, type.ToHeadSetControllerDllName());
        }

        [Fact]
        public void NativeGuidBecomesGuidWithItsFields()
        {
            var native = new _Guid { Data1 = 0x12345678, Data2 = 0x9abc, Data3 = 0xdef0, Data4 = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 } };

            // Data1 to Data3 fill the first three groups in order, and the eight Data4 bytes give
            // 0102 and 030405060708.
            Assert.Equal(Guid.Parse("12345678-9abc-def0-0102-030405060708"), native.ToGuid());
        }

        [Fact]
        public void NativeGuidWithShortData4Throws()
        {
            // With only seven Data4 bytes, ToGuid is expected to throw IndexOutOfRangeException.
            var native = new _Guid { Data4 = new byte[7] };

            Assert.Throws<IndexOutOfRangeException>(() => native.ToGuid());
        }
    }
}
