/*
 * Checks the error answers that Program.GetFPDataInfo gives for an empty path, a missing file and
 * an unsupported file type. Also supplies the Json helper that the invoice tests use to parse
 * answers.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using Xunit;

namespace PelnoRen.Tests
{
    public class ProgramTests
    {
        internal static Dictionary<string, object> Json(string text)
        {
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(text);
        }

        [Fact]
        public void EmptyOrMissingPathAndWrongTypeAnswerErrorCodeOne()
        {
            var program = new Program();
            // GetTempFileName creates an empty .tmp file. That file exists but has an unsupported
            // type, while the same path with .pdf added does not exist.
            string wrongType = Path.GetTempFileName();

            foreach (var answer in new[] { program.GetFPDataInfo(""), program.GetFPDataInfo(wrongType + ".pdf") })
            {
                Assert.Equal("1", Json(answer)["errcode"]);
                Assert.Equal("文件路径不正确", Json(answer)["errmsg"]);
            }
            var typeAnswer = Json(program.GetFPDataInfo(wrongType));
            Assert.Equal("1", typeAnswer["errcode"]);
            Assert.Equal("文件格式不正确", typeAnswer["errmsg"]);
        }
    }
}
