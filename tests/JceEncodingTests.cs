/*
 * Checks the project's JCE encoding, either by encoding a struct with JceUtils and decoding it
 * back, or by writing tagged values by hand into a JceOutputStream and decoding those bytes.
 * Together the tests pin down that nested lists, maps and structs survive a round trip, that null
 * fields are left off the wire, that unknown tags of any kind are stepped over, and that a missing
 * required tag makes the decode throw.
 */
using System.Collections.Generic;
using jce;
using Wup.Jce;
using Xunit;

namespace Tests
{
    /// <summary>The rules of the project's JCE encoding that every request and answer rests on.</summary>
    public class JceEncodingTests
    {
        [Fact]
        public void NestedListsAndMapsRoundTrip()
        {
            var conf = new BotAvaConf
            {
                botAvaCfgVersion = 7,
                condWeights = new Dictionary<int, float> { { 1, 0.5f }, { 3, 2f } },
                items = new List<UniAvatarSpeechAction>
                {
                    new UniAvatarSpeechAction
                    {
                        // Nesting a struct holding lists, a map and another struct inside a list
                        // makes the decoder recurse several levels.
                        sType = 4,
                        speechList = new List<string> { "你好", "hi" },
                        strategy = new Dictionary<int, int> { { 1, 10 } },
                        timeScope = new TimeScope { weekdays = new List<int> { 1, 5 }, timeBegin = "08:00" },
                    },
                },
                propsJsonStr = new List<string> { "{}" },
            };

            BotAvaConf back = JceUtils.Decode<BotAvaConf>(JceUtils.Encode(conf), 0);

            Assert.Equal(7, back.botAvaCfgVersion);
            Assert.Equal(2f, back.condWeights[3]);
            UniAvatarSpeechAction item = Assert.Single(back.items);
            // The Chinese string checks that non-ASCII text comes back unchanged.
            Assert.Equal(new[] { "你好", "hi" }, item.speechList);
            Assert.Equal(10, item.strategy[1]);
            Assert.Equal(new[] { 1, 5 }, item.timeScope.weekdays);
            Assert.Equal("08:00", item.timeScope.timeBegin);
            // This field was never set, so it must come back null rather than as an empty value.
            Assert.Null(back.speechActionCfgJsonStr);
        }

        [Fact]
        public void NullFieldsAreSkippedAndMissingOptionalTagsKeepTheirValue()
        {
            BotAvaConf back = JceUtils.Decode<BotAvaConf>(JceUtils.Encode(new BotAvaConf { botAvaCfgVersion = 2 }), 0);
            // Only tag 0 on the wire: priorityMax (tag 3) keeps the value the struct starts with.
            var os = new JceOutputStream();
            // This writes value 2 under tag 0, which the assertion below reads as
            // botAvaCfgVersion.
            os.Write(2, 0);
            BotAvaConf partial = JceUtils.Decode<BotAvaConf>(os.ToByteArray(), 0);

            Assert.Null(back.items);
            Assert.Null(back.condWeights);
            Assert.Equal(5, partial.priorityMax);
            Assert.Equal(2, partial.botAvaCfgVersion);
        }

        [Fact]
        public void UnknownTagsOfEveryKindAreSkipped()
        {
            var os = new JceOutputStream();
            // Tags 0 and 3 are fields BotAvaConf reads. Tags 9, 12 and 13 carry a struct, a list
            // and a map of lists that it does not read, and they sit before tag 3, so the decoder
            // must skip each kind to reach it.
            os.Write(3, 0);
            os.Write(new TimeScope { dateBegin = "x", weekdays = new List<int> { 1 } }, 9);
            os.Write(new List<string> { "a", "b" }, 12);
            os.Write(new Dictionary<string, List<int>> { { "k", new List<int> { 4 } } }, 13);
            os.Write(8, 3);

            BotAvaConf back = JceUtils.Decode<BotAvaConf>(os.ToByteArray(), 0);

            Assert.Equal(3, back.botAvaCfgVersion);
            Assert.Equal(8, back.priorityMax);
        }

        [Fact]
        public void AMissingRequiredTagFailsTheDecode()
        {
            // With propList null its tag is not written, and the test expects AvataUserInfo to
            // need that tag.
            byte[] data = JceUtils.Encode(new AvataUserInfo { uid = "u1", leftScore = 10, propList = null });

            Assert.Throws<JceDecodeException>(() => JceUtils.Decode<AvataUserInfo>(data, 0));
        }
    }
}
