/*
 * Checks, on a freshly constructed RsClass, how parameters are taken from g_http_recv_url by name,
 * how make_json_data lays out its answer and appends the parameters taken so far, how json_get
 * reads a key back, and what ProcessHttpApi answers before any initialisation.
 */
using MineZa;
using Xunit;

namespace Tests
{
    // The URL parameter rules and the answer format the HTTP API rests on.
    public class HttpApiParamTests
    {
        /// <summary>
        /// The URL is set first because get_param_from_url reads g_http_recv_url; the names are
        /// parsed in the given order, and make_json_data later echoes them in that order.
        /// </summary>
        static RsClass WithUrl(string url, params string[] names)
        {
            var rs = new RsClass();
            rs.g_http_recv_url = url;
            foreach (var name in names) rs.get_param_from_url(name);
            return rs;
        }

        [Fact]
        public void ParameterIsTakenOnlyByItsWholeName()
        {
            // One URL holds three cases: a longer name that ends in session, an empty value, and a
            // name that is absent. Each of them must give an empty string.
            var rs = WithUrl("/reader/antenna/common/006setconfig?xsession=1&population=5&session=", "session", "population", "modeindex");
            Assert.Equal("", rs.get_para_value("session"));      // "xsession" only ends like it; "session=" is empty
            Assert.Equal("5", rs.get_para_value("population"));
            Assert.Equal("", rs.get_para_value("modeindex"));    // absent

            rs = WithUrl("/reader/inventory/013start?continue=1", "continue");
            Assert.Equal("1", rs.get_para_value("continue"));  // the last parameter, no '&' after it
            Assert.Equal("", WithUrl("/reader/inventory/013start", "continue").get_para_value("continue"));
        }

        [Fact]
        public void AnswerIsOneKeyValueALineWithTheRequestParametersEchoed()
        {
            var rs = WithUrl("/reader/antenna/1/008setconfig?powerlevel=200&dwelltime=100", "powerlevel", "dwelltime");
            // Four strings make two key/value pairs. The expected text has these pairs first, then
            // the parsed URL parameters, one per line, joined by CRLF inside braces.
            string json = rs.make_json_data("response", "0", "message", "antenna_1_setconfig_success");
            Assert.Equal("{\r\n\"response\":\"0\",\r\n\"message\":\"antenna_1_setconfig_success\",\r\n\"powerlevel\":\"200\",\r\n\"dwelltime\":\"100\"\r\n}", json);
            Assert.Equal("0", rs.json_get(json, "response"));
            Assert.Equal("100", rs.json_get(json, "dwelltime"));
            Assert.Equal("", rs.json_get(json, "count"));
            Assert.Equal("", rs.make_json_data("response"));    // an odd number of strings gives nothing
        }

        [Fact]
        public void ApiRefusesWorkBeforeInitAndEchoesTheParameters()
        {
            var rs = new RsClass();
            string result = "";
            // No initialisation runs before this call, so the answer must carry 9992 and still
            // echo session from the URL.
            rs.ProcessHttpApi("/reader/antenna/common/006setconfig?session=1", ref result);
            Assert.Equal("9992", rs.json_get(result, "response"));
            Assert.Equal("1", rs.json_get(result, "session"));
        }
    }
}
