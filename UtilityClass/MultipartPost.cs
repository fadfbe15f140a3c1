/*
 * Builds one multipart/form-data body from a dictionary and posts it with a new HttpClient,
 * blocking until the reply arrives. Each caller header goes on the client. Each FileParameter
 * becomes a byte part with its own content type, and every other value becomes a text part made by
 * ToString.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace UtilityClass
{
    /// <summary>
    /// Posts a multipart/form-data request: a FileParameter value becomes a file part, any other
    /// value a plain field, and the headers travel with the request.
    /// </summary>
    public class MultipartPost
    {
        public class FileParameter
        {
            public byte[] File { get; set; }
            public string FileName { get; set; }
            public string ContentType { get; set; }

            public FileParameter(byte[] file, string filename, string contenttype)
            {
                File = file;
                FileName = filename;
                ContentType = contenttype;
            }
        }

        /// <summary>
        /// Returns the response body; a reply that is not a success throws.
        /// </summary>
        public string MultipartFormDataPost(string postUrl, Dictionary<string, object> postParameters, string userAgent, string fileName, Dictionary<string, string> headers)
        {
            // The client and the content are disposed after each call, so the headers added below
            // reach no other request.
            using (var client = new HttpClient())
            using (var content = new MultipartFormDataContent())
            {
                foreach (var header in headers)
                {
                    client.DefaultRequestHeaders.Add(header.Key, header.Value);
                }
                foreach (var param in postParameters)
                {
                    FileParameter file = param.Value as FileParameter;
                    if (file != null)
                    {
                        var fileContent = new ByteArrayContent(file.File);
                        fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.ContentType);
                        // The part is named by the key; its file name falls back to the fileName
                        // argument when the parameter has none.
                        content.Add(fileContent, param.Key, file.FileName ?? fileName);
                    }
                    else
                    {
                        content.Add(new StringContent(param.Value.ToString()), param.Key);
                    }
                }
                // .Result blocks the calling thread until the reply arrives; a transport failure
                // surfaces as an AggregateException.
                HttpResponseMessage response = client.PostAsync(postUrl, content).Result;
                // Throws HttpRequestException on a non-2xx status, before the body is read.
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().Result;
            }
        }
    }
}
