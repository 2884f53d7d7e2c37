/*
 * Tests both servers end to end over loopback. A shared fixture starts them on test ports and
 * captures the console. Helpers build frames as the devices do, with TEA content and a CRC, and
 * read the time-sync reply back. The tests check the rows, reply bytes and log text that a frame
 * produces, and one test instead runs the built program on its own ports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace LorsaTor.Tests
{
    /// <summary>Both servers of the program, started on loopback test ports.</summary>
    public sealed class Servers : IDisposable
    {
        /// <summary>
        /// These differ from the program's 5010 and 5020, so the fixture and the launched program
        /// can listen at the same time.
        /// </summary>
        public const int RaldezaPort = 15010, TelecomPort = 15020;
        public readonly StringWriter Log = new StringWriter();
        private readonly RaldezaServer raldeza = new RaldezaServer();
        private readonly TelecomServer telecom = new TelecomServer();

        public Servers()
        {
            // ConsoleLog writes to Console, so both servers' log lines land in Log; the writer is
            // synchronized because sessions log from several threads.
            Console.SetOut(TextWriter.Synchronized(Log));
            raldeza.Setup(RaldezaPort);
            raldeza.Start();
            telecom.Setup(TelecomPort);
            telecom.Start();
        }

        public void Dispose()
        {
            raldeza.Stop();
            telecom.Stop();
        }
    }

    public class ServerTests : IClassFixture<Servers>
    {
        private const string DateTag = "10000051", CellTagOid = "60000020", Sensor4 = "6000000C";
        private readonly Servers servers;

        public ServerTests(Servers servers)
        {
            this.servers = servers;
        }

        /// <summary>An upload tag's oid: top bits 11, then business type, interval and collect time (minutes).</summary>
        private static string UploadOid(uint bizType, uint interval, uint minutes) =>
            ((3u << 30) | (bizType << 24) | (interval << 11) | minutes).ToString("X8");

        /// <summary>
        /// Bytes come in the machine's order, little-endian on x86 and ARM, so Float(10f) gives
        /// 00002041.
        /// </summary>
        private static string Float(float value) => Convert.ToHexString(BitConverter.GetBytes(value));

        /// <summary>A device frame as the devices send it, with the project's own TEA and CRC.</summary>
        private static byte[] Frame(string devCode, params (string oid, string value)[] tags)
        {
            byte[] content = Convert.FromHexString(string.Concat(tags.Select(t => t.oid + (t.value.Length / 2).ToString("X4") + t.value)));
            // Size counts the 12 bytes after the size field plus the unpadded content; one float
            // tag gives 10 content bytes and size 22, and is padded to 16 below for TEA.
            int size = 12 + content.Length;
            byte[] encrypted = new byte[(content.Length + 7) / 8 * 8];
            content.CopyTo(encrypted, 0);
            TEA.encrypt(ref encrypted, encrypted.Length);
            var frame = new List<byte> { 0xA3, 0x20, (byte)(size >> 8), (byte)size };
            frame.AddRange(Convert.FromHexString(devCode));
            frame.AddRange(new byte[] { 0x03, 0x00, 0x01, 0x00, 0x01, 0x01 });
            frame.AddRange(encrypted);
            // Appended high byte first, so the 34-byte example frame checks to 0 with CRC16_AD
            // only after its last two bytes are swapped.
            int crc = CodeUtils.CRC16_AD(frame.ToArray());
            frame.Add((byte)(crc >> 8));
            frame.Add((byte)crc);
            return frame.ToArray();
        }

        private static byte[] ReadReply(NetworkStream stream)
        {
            byte[] header = ReadExactly(stream, 4);
            // Undoes Frame's sizing: size 22 gives 16 padded bytes, so 12 + 16 + 2 = 30 bytes
            // follow the 4 already read.
            int padded = ((header[2] << 8 | header[3]) - 12 + 7) / 8 * 8;
            return header.Concat(ReadExactly(stream, 12 + padded + 2)).ToArray();
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            stream.ReadTimeout = 10000;
            byte[] buffer = new byte[count];
            stream.ReadExactly(buffer, 0, count);
            return buffer;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Up to 100 polls 100 ms apart, about 10 seconds, then one last assert decides.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }

        private static TcpClient Connect(int port) => new TcpClient("127.0.0.1", port) { NoDelay = true };

        [Fact]
        public void ProgramStartsBothServersOnTheConfiguredPortsWithoutConsoleInput()
        {
            var start = new ProcessStartInfo("dotnet", "LorsaTor.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using var program = Process.Start(start);
            try
            {
                // With standard input closed, a program waiting on the console sees end of input
                // at once, yet both ports must accept and the process must still be running.
                program.StandardInput.Close();
                foreach (int port in new[] { 5010, 5020 })
                {
                    WaitFor(() => { try { Connect(port).Dispose(); return true; } catch (SocketException) { return false; } });
                }
                Assert.False(program.HasExited);
            }
            finally
            {
                program.Kill();
            }
        }

        [Fact]
        public void ValveFeedbackSplitOverTwoWritesStoresOneRowPerReadingAnIntervalApart()
        {
            string devCode = Db.NewDevCode();
            // UploadOid(19, 15, 8 * 60) is D30079E0: business type 19, a 15-minute interval and
            // the first reading at 480 minutes, so the three floats become rows at 08:00, 08:15
            // and 08:30.
            byte[] frame = Frame(devCode, (CellTagOid, "55"), (DateTag, "1A0C01"),
                (UploadOid(19, 15, 8 * 60), Float(10f) + Float(20f) + Float(30f)));
            using var client = Connect(Servers.RaldezaPort);
            var stream = client.GetStream();
            // The first 10 bytes end right after the device code, so the filter must hold a
            // partial frame until the rest arrives.
            stream.Write(frame, 0, 10);
            Thread.Sleep(200);
            stream.Write(frame, 10, frame.Length - 10);
            // Raldeza replies only after its handlers run, so once the reply arrives the handlers
            // have finished.
            ReadReply(stream);

            Assert.Equal(3L, Db.Scalar("select count(*) from data_elec where devcode=@d", ("@d", devCode)));
            foreach (string uptime in new[] { "08:00", "08:15", "08:30" })
                Assert.Equal(1L, Db.Scalar("select count(*) from data_elec where devcode=@d and uptime=@u", ("@d", devCode), ("@u", "2026-12-01 " + uptime)));
            // The cell tag value 55 hex is logged as decimal 85.
            Assert.Contains("电量：85", servers.Log.ToString());
        }

        [Fact]
        public void HumidityOfTwoFramesInOneWriteIsStoredAndNaNGivesNull()
        {
            string devCode = Db.NewDevCode(), nanDevCode = Db.NewDevCode();
            string oid = UploadOid(17, 10, 0);
            // Both frames go out in one write, so one read may hold two requests, and each needs
            // its own reply.
            byte[] frames = Frame(devCode, (oid, Float(55.5f))).Concat(Frame(nanDevCode, (oid, Float(float.NaN)))).ToArray();
            using var client = Connect(Servers.RaldezaPort);
            client.GetStream().Write(frames);
            ReadReply(client.GetStream());
            ReadReply(client.GetStream());

            Assert.Equal(55.5f, Convert.ToSingle(Db.Scalar("select humidity from data_elec where devcode=@d", ("@d", devCode))));
            Assert.Equal(1L, Db.Scalar("select count(*) from data_elec where devcode=@d and humidity is null", ("@d", nanDevCode)));
        }

        [Fact]
        public void Sensor4StateOneIsAFaultOtherNonZeroAnUnknownAnomalyZeroNothing()
        {
            string devCode = Db.NewDevCode();
            using var client = Connect(Servers.RaldezaPort);
            // One oid three times in a frame: state 1 gives the fault alarm, 2 the unknown-anomaly
            // alarm, and 0 no row.
            client.GetStream().Write(Frame(devCode, (Sensor4, "0001"), (Sensor4, "0000"), (Sensor4, "0002")));
            ReadReply(client.GetStream());

            Assert.Equal(2L, Db.Scalar("select count(*) from alarm_elec where devcode=@d", ("@d", devCode)));
            Assert.Equal(1L, Db.Scalar("select count(*) from alarm_elec where devcode=@d and alarm='传感器4故障'", ("@d", devCode)));
            Assert.Equal(1L, Db.Scalar("select count(*) from alarm_elec where devcode=@d and alarm='传感器4未知异常'", ("@d", devCode)));
        }

        [Fact]
        public void TimeSyncReplyCarriesThePendingConfigWhichIsThenApplied()
        {
            string devCode = Db.NewDevCode();
            Db.Scalar("insert into config_elec (devcode, ip, port, `interval`, status) values (@d, '127.0.0.1', 6001, 30, '0')", ("@d", devCode));
            using var client = Connect(Servers.RaldezaPort);
            client.GetStream().Write(Frame(devCode, (CellTagOid, "50")));
            byte[] reply = ReadReply(client.GetStream());

            Assert.Equal(new byte[] { 0xA3, 0x20 }, reply[..2]);
            // Six device-code bytes, a 03, the device code's last two bytes, then three fixed
            // bytes.
            Assert.Equal(devCode + "03" + devCode.Substring(8) + "039B01", Convert.ToHexString(reply, 4, 12));
            byte[] swapped = (byte[])reply.Clone();
            // The CRC travels high byte first, so it is swapped before the whole reply must check
            // to 0.
            Array.Reverse(swapped, swapped.Length - 2, 2);
            Assert.Equal(0, CodeUtils.CRC16_AD(swapped));
            byte[] content = reply[16..^2];
            TEA.decrypt(ref content, content.Length);
            int size = reply[2] << 8 | reply[3];
            string now = DateTime.Now.ToString("yyMMdd");
            string expected = "10000052" + "0006" + Convert.ToHexString(new[] { byte.Parse(now[..2]), byte.Parse(now[2..4]), byte.Parse(now[4..]) })
                + "10000022" + "0009" + Convert.ToHexString(Encoding.ASCII.GetBytes("127.0.0.1"))
                + "10000023" + "0004" + Convert.ToHexString(Encoding.ASCII.GetBytes("6001"))
                + "10000062" + "0002" + "001E";
            string tags = Convert.ToHexString(content, 0, size - 12);
            // Dropping 6 hex characters at 18, after the oid, length and date, removes the hour,
            // minute and second, which can't be predicted.
            Assert.Equal(expected, tags.Remove(18, 6));
            // Polled because the status update runs after the reply is sent and may land after the
            // client reads it.
            WaitFor(() => "1".Equals(Db.Scalar("select status from config_elec where devcode=@d", ("@d", devCode))));
        }

        [Fact]
        public void TelecomPushIsStoredWithoutReplyAndABadCrcStoresNothing()
        {
            string devCode = Db.NewDevCode(), badDevCode = Db.NewDevCode();
            byte[] good = Frame(devCode, (UploadOid(17, 10, 0), Float(40f)));
            byte[] bad = Frame(badDevCode, (UploadOid(17, 10, 0), Float(40f)));
            // Sent first with its last CRC byte flipped, so the good frame after it shows the
            // connection survives a CRC error.
            bad[^1] ^= 0xFF;
            using var client = Connect(Servers.TelecomPort);
            foreach (byte[] frame in new[] { bad, good })
            {
                string json = "{\"notifyType\":\"deviceDataChanged\",\"deviceId\":\"d-1\",\"service\":{\"serviceId\":\"Raldeza\","
                    + "\"data\":{\"Value\":\"" + Convert.ToBase64String(frame) + "\"},\"eventTime\":\"20261213T000000Z\"}}";
                // Content-Length uses json.Length in characters, which equals the byte count only
                // because this JSON is all ASCII.
                client.GetStream().Write(Encoding.UTF8.GetBytes("POST /push HTTP/1.1\r\nContent-Type: application/json\r\nContent-Length: "
                    + json.Length + "\r\n\r\n" + json));
            }

            WaitFor(() => 1L.Equals(Db.Scalar("select count(*) from data_elec where devcode=@d and humidity=40", ("@d", devCode))));
            Assert.Equal(0L, Db.Scalar("select count(*) from data_elec where devcode=@d", ("@d", badDevCode)));
            // Nothing came back on the connection, neither an HTTP response nor a time-sync reply.
            Assert.Equal(0, client.Available);
        }
    }
}
