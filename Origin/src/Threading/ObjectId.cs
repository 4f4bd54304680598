/*
 * Builds and converts 13-byte identifiers made of a 48-bit code derived from the host and process,
 * a time slot counted in 10-millisecond steps, and a 16-bit sequence number. The static
 * constructor hashes a host string into the process code. NewId then, inside the shared synchro,
 * stamps the current slot and advances the counter, and it rebuilds the code if the clock moves
 * backwards. ToArray packs an id as five time bytes, two number bytes and six process bytes, and
 * ToString turns them into 26 hex digits. The Parse overloads undo both steps, and equality and
 * hashing go through that hex text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Security.Cryptography;

namespace Origin.Threading
{
    public struct ObjectId
    {
        /// <summary>
        /// Same as default(ObjectId): every part is zero, and creationTime is DateTime's default
        /// rather than minDateTime, because the constructor that computes it is skipped.
        /// </summary>
        public static readonly ObjectId Empty;

        /// <summary>
        /// Packed size: 5 time bytes + 2 number bytes + 6 process bytes = 13; the hex form is twice
        /// that.
        /// </summary>
        private static int length;

        /// <summary>
        /// Host string last hashed into currentProcessCode; it embeds the current tick count, so
        /// each rebuild yields a different string.
        /// </summary>
        private static string currentProcess;
        private static ulong currentProcessCode;

        /// <summary>
        /// 2^48 - 1, the largest value the six process bytes written by ToArray can hold;
        /// getProcessCode also uses it as a mask.
        /// </summary>
        private static ulong maxProcessCode;

        private static DateTime minDateTime;
        private static DateTime maxDateTime;
        /// <summary>
        /// Largest time slot, in units of 100,000 DateTime ticks (10 ms each) counted from
        /// minDateTime.
        /// </summary>
        private static ulong maxTimeTicks;

        /// <summary>
        /// Held around all reads and writes of currentTicks, increase and the current process in
        /// NewId.
        /// </summary>
        private static Synchro synchro;

        /// <summary>
        /// Last sequence number issued within slot currentTicks; reset to 0 whenever the slot
        /// changes.
        /// </summary>
        private static ushort increase;
        private static ulong currentTicks;

        private ulong processCode;
        private ulong timeTicks;
        private ushort number;
        private DateTime creationTime;

        static ObjectId()
        {
            Empty = new ObjectId();

            minDateTime = new DateTime(1986, 11, 26, 11, 15, 26);
            maxDateTime = new DateTime(2286, 11, 26, 11, 15, 26);
            maxTimeTicks = (ulong)(maxDateTime - minDateTime).Ticks / 100000;

            maxProcessCode = 281474976710655ul;

            length = 13;

            // Must run after maxProcessCode is assigned, because getProcessCode masks its result
            // with it.
            currentProcess = getProcess();
            currentProcessCode = getProcessCode(currentProcess);

            synchro = new Synchro();

            increase = 0;
            currentTicks = 0;
        }

        /// <summary>
        /// Only processCode and timeTicks are range checked; number accepts any ushort, including
        /// 0, which NewId never issues.
        /// </summary>
        public ObjectId(ulong processCode, ulong timeTicks, ushort number)
        {
            if (processCode < 0 || processCode > maxProcessCode)
            {
                throw new ArgumentOutOfRangeException("processCode", string.Format("参数processCode应为介于0和{0}之间。", maxProcessCode.ToString()));
            }
            if (timeTicks < 0 || timeTicks > maxTimeTicks)
            {
                throw new ArgumentOutOfRangeException("timeTicks", string.Format("参数timeTicks应为介于0和{0}之间。", maxTimeTicks.ToString()));
            }

            this.processCode = processCode;
            this.timeTicks = timeTicks;
            this.number = number;

            // Turns the slot back into a time: for example, timeTicks 3 adds 300,000 ticks, which
            // is 30 ms after minDateTime.
            this.creationTime = minDateTime.Add(new TimeSpan((long)timeTicks * 100000));
        }

        public ulong ProcessCode
        {
            get
            {
                return this.processCode;
            }
        }

        public ulong TimeTicks
        {
            get
            {
                return this.timeTicks;
            }
        }

        public ushort Number
        {
            get
            {
                return number;
            }
        }

        public DateTime CreationTime
        {
            get
            {
                return this.creationTime;
            }
        }

        private static string getProcess()
        {
            // Any WMI failure is swallowed and leaves this null, which selects the fallback below.
            string macAddress = null;
            try
            {
                using (ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                using (ManagementObjectCollection managementCollection = managementClass.GetInstances())
                {
                    IEnumerable<ManagementObject> managementInstances = managementCollection.Cast<ManagementObject>();
                    // Takes the MAC of the first adapter whose IPEnabled flag is true, or null
                    // when none matches.
                    macAddress = managementInstances.Where(key => (bool)key["IPEnabled"]).Select(key => key["MacAddress"].ToString()).FirstOrDefault();
                }
            }
            catch
            {

            }
            if (string.IsNullOrWhiteSpace(macAddress))
            {
                // Without a MAC, the machine name plus the current tick count is used instead.
                macAddress = string.Format("{0},{1}", Environment.MachineName, DateTime.Now.Ticks.ToString());
            }
            // Adding the process id and the tick count makes the string differ between processes
            // and between rebuilds in one process.
            string process = string.Format("{0},{1},{2}", macAddress, Process.GetCurrentProcess().Id.ToString(), DateTime.Now.Ticks.ToString());
            return process;
        }
        private static ulong getProcessCode(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            using (SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider())
            {
                // The SHA-1 digest becomes 40 hex characters without dashes; the loop below folds
                // these characters, not the raw digest bytes.
                input = BitConverter.ToString(provider.ComputeHash(Encoding.UTF8.GetBytes(input)), 0).Replace("-", "");
            }
            ulong code = 0;
            for (int i = 0; i < input.Length; i++)
            {
                // Multiply-by-33 hash over the character codes; only the low 48 bits survive the
                // mask on return.
                code = code * 33 + input[i];
            }
            return code & maxProcessCode;
        }

        public static ObjectId NewId()
        {
            synchro.Enter();
            try
            {
                // Integer division to 10 ms slots: for example, 250,000 ticks (25 ms) after
                // minDateTime gives slot 2.
                ulong nowTicks = (ulong)(DateTime.Now - minDateTime).Ticks / 100000;
                // The clock went back, so earlier slots may repeat; a new process code (its input
                // contains the new tick count) separates the new ids from earlier ones, and the
                // call then restarts.
                if (nowTicks < currentTicks)
                {
                    currentProcess = getProcess();
                    currentProcessCode = getProcessCode(currentProcess);
                    currentTicks = nowTicks;
                    increase = 0;
                    return NewId();
                }
                // Entering a later slot restarts the counter.
                if (nowTicks > currentTicks)
                {
                    increase = 0;
                    currentTicks = nowTicks;
                }
                // All 65,535 numbers in this slot are used; sleeping 5 ms and retrying lets the
                // clock reach a later slot, perhaps after several retries.
                if (increase == ushort.MaxValue)
                {
                    System.Threading.Thread.Sleep(5);
                    return NewId();
                }
                // Incrementing before use means the first id in a slot gets number 1.
                increase++;
                return new ObjectId(currentProcessCode, currentTicks, increase);
            }
            finally
            {
                synchro.Exit();
            }
        }

        public static ObjectId Parse(byte[] array)
        {
            if (array.Length != length)
            {
                throw new ArgumentException(string.Format("唯一标识数组长度应为{0}。", length.ToString()), "array");
            }

            byte[] timeBytes = new byte[5];
            Buffer.BlockCopy(array, 0, timeBytes, 0, 5);
            // Bytes 0-4 store the time most significant first; reversing gives the low-first order
            // BitConverter reads on a little-endian machine, and the top three bytes of
            // timeTicksBytes stay zero.
            timeBytes = timeBytes.Reverse().ToArray();
            byte[] processBytes = new byte[6];
            Buffer.BlockCopy(array, 7, processBytes, 0, 6);
            processBytes = processBytes.Reverse().ToArray();

            byte[] timeTicksBytes = new byte[8];
            byte[] numberBytes = new byte[2];

            byte[] processCodeBytes = new byte[8];

            Buffer.BlockCopy(timeBytes, 0, timeTicksBytes, 0, 5);
            // Copied without reversing, which matches ToArray writing the number in BitConverter's
            // own order.
            Buffer.BlockCopy(array, 5, numberBytes, 0, 2);
            Buffer.BlockCopy(processBytes, 0, processCodeBytes, 0, 6);


            // The constructor's range checks still apply: five 0xFF time bytes (about 1.1e12)
            // exceed maxTimeTicks and throw.
            return new ObjectId(BitConverter.ToUInt64(processCodeBytes, 0), BitConverter.ToUInt64(timeTicksBytes, 0), BitConverter.ToUInt16(numberBytes, 0));
        }
        public static ObjectId Parse(string input)
        {
            // Requires exactly 26 characters, two hex digits for each byte.
            if (string.IsNullOrWhiteSpace(input) || input.Length != length * 2)
            {
                throw new ArgumentException(string.Format("参数input长度应为{0}", length * 2), "input");
            }

            byte[] array = new byte[input.Length / 2];
            for (int i = 0; i < input.Length / 2; i++)
            {
                // Base-16 conversion accepts either letter case and throws FormatException on a
                // non-hex pair.
                array[i] = Convert.ToByte(input.Substring(i * 2, 2), 16);
            }
            return Parse(array);
        }
        public byte[] ToArray()
        {
            byte[] processCode = new byte[6];

            // On a little-endian machine the low-order bytes come first, so the first six hold the
            // 48-bit code.
            byte[] processCodeBytes = BitConverter.GetBytes(this.ProcessCode);

            Buffer.BlockCopy(processCodeBytes, 0, processCode, 0, 6);

            byte[] timeBytes = new byte[5];

            byte[] timeTicksBytes = BitConverter.GetBytes(this.TimeTicks);

            Buffer.BlockCopy(timeTicksBytes, 0, timeBytes, 0, 5);

            byte[] numberBytes = BitConverter.GetBytes(this.Number);


            byte[] array = new byte[length];

            // Time goes first, most significant byte first, so ids compared byte by byte sort by
            // time slot before anything else.
            Buffer.BlockCopy(timeBytes.Reverse().ToArray(), 0, array, 0, 5);
            Buffer.BlockCopy(numberBytes, 0, array, 5, 2);

            // Process code fills offsets 7-12, most significant byte first.
            Buffer.BlockCopy(processCode.Reverse().ToArray(), 0, array, 7, 6);

            return array;
        }
        /// <summary>
        /// Ids are equal when their hex strings match, meaning all 13 packed bytes match;
        /// creationTime is derived from timeTicks, so it needs no separate check.
        /// </summary>
        public override bool Equals(object other)
        {
            // Only a boxed ObjectId can match; null and other types give false.
            if (!(other is ObjectId))
            {
                return false;
            }
            else if (this.ToString().Equals(other.ToString()))
            {
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            return BitConverter.ToString(this.ToArray(), 0).Replace("-", "").ToUpper();
        }
        public override int GetHashCode()
        {
            // Hashes the same hex text that Equals compares, so equal ids get equal hash codes.
            return this.ToString().GetHashCode();
        }
    }
}
