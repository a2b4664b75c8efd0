/*
 * Checks the network protocol and the account input rules. Two factories, one for client requests
 * and one for server commands, turn a type byte into a fresh command object, and the theories run
 * over both. One theory checks that each mapped byte gives back its own class and that every
 * concrete subclass is reachable. The other fills each command's fields, serializes it,
 * deserializes into a new instance made from the same byte, serializes again and compares the
 * bytes. The remaining tests cover the encrypted account blob and the name, password and email
 * regexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Network;
using Xunit;

namespace ThePit.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// Tries all 256 byte values and yields only the commands the factory actually builds,
        /// skipping bytes that throw or return null.
        /// </summary>
        static IEnumerable<SbNetCommand> All(Func<byte, SbNetCommand> factory)
        {
            for (int b = 0; b < 256; b++)
            {
                SbNetCommand command = null;
                try { command = factory((byte)b); }
                catch (Exception) { }
                if (command != null)
                    yield return command;
            }
        }

        /// <summary>
        /// Each row gives a label for failure messages and the base type that FactoryOf turns into
        /// the matching factory.
        /// </summary>
        public static IEnumerable<object[]> Factories()
        {
            yield return new object[] { "requests", typeof(ClientRequest) };
            yield return new object[] { "commands", typeof(ServerCommand) };
        }

        static Func<byte, SbNetCommand> FactoryOf(Type baseType)
        {
            // Any base type other than ClientRequest falls through to the command factory.
            if (baseType == typeof(ClientRequest))
                return new PitRequestType.PitRequestFactory().Create;
            return new PitCommandType.PitCommandFactory().Create;
        }

        [Theory]
        [MemberData(nameof(Factories))]
        public void EveryTypeByteMapsBackToItsOwnClass(string name, Type baseType)
        {
            var factory = FactoryOf(baseType);
            var seen = new HashSet<Type>();
            for (int b = 0; b < 256; b++)
            {
                SbNetCommand command;
                try { command = factory((byte)b); }
                catch (Exception) { continue; }
                Assert.Equal((byte)b, command.TypeIdentityByte);
                // HashSet.Add returns false when a class is seen a second time, so a class created
                // under two bytes fails here.
                Assert.True(seen.Add(command.GetType()), name + ": " + command.GetType().Name + " stands under two bytes");
            }
            // A concrete subclass in the base type's assembly that no byte produced is listed by
            // name, so adding a class without giving it a byte fails the test.
            var declared = baseType.Assembly.GetTypes().Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract);
            Assert.Empty(declared.Where(t => !seen.Contains(t)).Select(t => t.Name));
        }

        [Theory]
        [MemberData(nameof(Factories))]
        public void FieldsSurviveSerializeThenDeserialize(string name, Type baseType)
        {
            var factory = FactoryOf(baseType);
            var broken = new List<string>();
            foreach (var sent in All(factory))
            {
                // Walks from the runtime type up to, but not including, SbNetCommand, and
                // DeclaredOnly takes each level's own fields exactly once.
                for (var type = sent.GetType(); type != typeof(SbNetCommand); type = type.BaseType)
                {
                    var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    for (int i = 0; i < fields.Length; i++)
                    {
                        // The position offset makes same-typed fields differ, so two swapped
                        // fields show up; for example, the third int field gets 1003. Readonly
                        // fields and types SampleOf does not know keep their constructed values.
                        var sample = SampleOf(fields[i].FieldType, i + 1);
                        if (sample != null && !fields[i].IsInitOnly)
                            fields[i].SetValue(sent, sample);
                    }
                }

                var first = new BinaryBuffer(8192);
                try { sent.Serialize(first); }
                catch (NullReferenceException) { continue; } // filled from game objects through Set(...)
                var received = factory(sent.TypeIdentityByte);
                // A field that is written but not read back, or read in a different order, changes
                // the second serialization.
                received.Deserialize(new BinaryBuffer(first.Array));
                var second = new BinaryBuffer(8192);
                received.Serialize(second);
                if (first.DataLength != second.DataLength || !first.Array.SequenceEqual(second.Array))
                    broken.Add(sent.GetType().Name);
            }
            // Collects every failing class first so one run reports all of them.
            Assert.Empty(broken);
        }

        static object SampleOf(Type type, int i)
        {
            if (type.IsEnum)
            {
                var values = Enum.GetValues(type);
                // Skips index 0 when the enum has more than one value, so the field differs from
                // its default; with four values and i=1 this gives index 1+1%3=2, and a one-value
                // enum gives index 0.
                return values.GetValue(Math.Min(values.Length - 1, 1 + i % Math.Max(1, values.Length - 1)));
            }
            if (type == typeof(int)) return 1000 + i;
            if (type == typeof(uint)) return (uint)(2000 + i);
            if (type == typeof(short)) return (short)(300 + i);
            if (type == typeof(ushort)) return (ushort)(400 + i);
            // Lies above the int range, so a 32-bit write would not round-trip.
            if (type == typeof(long)) return 5000000000L + i;
            if (type == typeof(byte)) return (byte)(10 + i);
            if (type == typeof(sbyte)) return (sbyte)(-10 - i);
            if (type == typeof(bool)) return true;
            if (type == typeof(float)) return 1.5f + i;
            if (type == typeof(double)) return 2.25 + i;
            if (type == typeof(string)) return "Value" + i;
            // Four fixed bytes followed by 1200 copies of i make 1204 bytes, more than a single
            // byte could count.
            if (type == typeof(byte[])) return new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }.Concat(Enumerable.Repeat((byte)i, 1200)).ToArray();
            if (type == typeof(DateTime)) return new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc).AddMinutes(i);
            return null;
        }

        [Fact]
        public void AccountBlobDecryptsOnlyWithTheServersIv()
        {
            // A fixed seed gives the same IV on every run.
            var iv = new byte[16];
            new Random(7).NextBytes(iv);
            var client = new NCryptProvider(new NBinarySerializer(), "<ENCRYPTION_KEY>") { IV = iv };
            // The server gets a copy, so the two providers never share one array.
            var server = new NCryptProvider(new NBinarySerializer(), "<ENCRYPTION_KEY>") { IV = (byte[])iv.Clone() };
            var data = new[] { "Alice", "secret12", "device", "info" };

            var blob = client.Serialize(data);

            Assert.Equal(data, (string[])server.Deserialize(blob));
            var listBlob = client.Serialize(new List<string>(data));
            // The same strings sent as a List<string> instead of an array are refused with
            // SerializationException.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => server.Deserialize(listBlob));
            var other = new NCryptProvider(new NBinarySerializer(), "<ENCRYPTION_KEY>") { IV = new byte[16] };
            // With a different IV, decoding may throw or may give different strings; ThrowsAny
            // accepts either outcome.
            Assert.ThrowsAny<Exception>(() => Assert.Equal(data, (string[])other.Deserialize(blob)));
        }

        [Theory]
        [InlineData("Alice", true)]
        [InlineData("Al!ce", false)]
        [InlineData("", false)]
        public void AccountNameRule(string name, bool valid)
        {
            Assert.Equal(valid, RegexHelper.IsValidBraratorAccount(name));
        }

        [Theory]
        [InlineData("secret12", true)]
        [InlineData("secre1", false)]
        [InlineData("secretpw", false)]
        [InlineData("secret\u00e912", false)]
        public void PasswordRule(string password, bool valid)
        {
            // The rows show that a six-character password, one without a digit, and one with a
            // non-ASCII letter are all rejected.
            Assert.Equal(valid, RegexHelper.IsValidBraratorPassword(password));
        }

        [Theory]
        [InlineData("alice@example.com", true)]
        [InlineData("alice.example.com", false)]
        public void EmailRule(string email, bool valid)
        {
            Assert.Equal(valid, RegexHelper.IsEmail(email));
        }
    }
}
