/*
 * Builds a packed hex tag id and a float payload, resolves them with the handler, then checks the
 * decoded interval, time and first value, and that a later short payload leaves that value at
 * zero.
 */
using System;
using Xunit;

namespace LorsaTor.Tests
{
    public class TagTests
    {
        [Fact]
        public void BrcjResolveDecodesIntervalCollectTimeAndTheFirstFloat()
        {
            // Upload tag: top bits 11, business type 5, interval 30 minutes, collected at 08:15.
            string oid = ((3u << 30) | (5u << 24) | (30u << 11) | 495u).ToString("X8");
            var handler = new BRCJTagHandler();

            // The payload is the float's four bytes as hex followed by four zero bytes, sixteen
            // characters to match the length argument.
            handler.resolve(new UploadTag(oid, 16, Convert.ToHexString(BitConverter.GetBytes(1.5f)) + "00000000"), new RaldezaSession());
            Assert.Equal(30, handler.Interval);
            // 495 minutes after midnight is 8 × 60 + 15, giving 08:15:00.
            Assert.Equal("08:15:00", handler.CollectTime);
            Assert.Equal(1.5f, handler.DataList[0]);

            handler.resolve(new UploadTag(oid, 4, "0102"), new RaldezaSession());
            Assert.Equal(0f, handler.DataList[0]);
        }
    }
}
