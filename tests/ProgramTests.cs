/*
 * Runs the incBuild program's entry point on a temporary header and checks the rewritten text: the
 * named define's number goes up by one, CRLF or LF line endings and a non-UTF-8 byte are kept, and
 * on failure the file stays as it was.
 */
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace incBuild.Tests
{
    public class ProgramTests
    {
        // Writes the header to a temp file, runs the program's own entry point on it and reads it back.
        static string Run(string header, params string[] names)
        {
            string path = Path.GetTempFileName();
            // Latin-1 maps each char to one byte, so é is written as a single byte and read back
            // unchanged.
            File.WriteAllText(path, header, Encoding.Latin1);
            // The header path goes first, followed by the define names.
            string[] args = new string[names.Length + 1];
            args[0] = path;
            names.CopyTo(args, 1);
            // The entry point is static, so the target is null, and the whole args array is passed
            // as its one parameter.
            Assembly.Load("incBuild").EntryPoint.Invoke(null, new object[] { args });
            string result = File.ReadAllText(path, Encoding.Latin1);
            File.Delete(path);
            return result;
        }

        [Fact]
        public void BumpsTheNamedDefineInACrlfHeader()
        {
            Assert.Equal("#pragma once\r\n#define MAJOR 1\r\n#define BUILD 40001\r\n// end\r\n",
                Run("#pragma once\r\n#define MAJOR 1\r\n#define BUILD 40000\r\n// end\r\n", "BUILD"));
        }

        [Fact]
        public void KeepsAnLfHeaderLf()
        {
            Assert.Equal("#pragma once\n#define BUILD 42\n// end\n",
                Run("#pragma once\n#define BUILD 41\n// end\n", "BUILD"));
        }

        [Fact]
        public void KeepsTheBytesOfANonUtf8Header()
        {
            Assert.Equal("// caf\u00e9\n#define BUILD 42\n", Run("// caf\u00e9\n#define BUILD 41\n", "BUILD"));
        }

        /// <summary>
        /// The cases are an absent name, a comment after the value, and no name at all.
        /// </summary>
        [Theory]
        [InlineData("#define BUILD 41\r\n", "MINOR")]
        [InlineData("#define BUILD 41 // build\r\n", "BUILD")]
        [InlineData("#define BUILD 41\r\n")]
        public void LeavesTheFileUnchangedOnFailure(string header, params string[] names)
        {
            Assert.Equal(header, Run(header, names));
        }
    }
}
