/*
 * Runs an HTTP GET against a fixed URL and blocks the caller until the asynchronous response
 * arrives. It either returns the body as a string (Execute) or streams it into a file while
 * raising progress events (DownloadFile). Each public method resets a shared ManualResetEvent,
 * starts BeginGetResponse and waits on the event. The matching GetResponseCallback runs on another
 * thread, records the outcome in the shared success, errorMessage, response and size fields, and
 * signals the event in its finally block. The public methods then read those fields into their out
 * parameters, and exceptions are logged and turned into an error message instead of being thrown.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;

namespace UtilityClass
{
    public class HttpGetRequest
    {
        /// <summary>
        /// Progress is a whole percentage of the bytes received, and fileSize is the Content-Length
        /// read from the download response.
        /// </summary>
        public delegate void fileDownloadProgressChangedEventHandler(object sender, int progress, long fileSize);
        /// <summary>
        /// Raised on the thread running the download callback while the DownloadFile caller is
        /// still blocked, so handlers do not run on the caller's thread.
        /// </summary>
        public event fileDownloadProgressChangedEventHandler onProgressChanged;
        #region PrivateVariables

        /// <summary>
        /// Write-only: assigning a percentage forwards it, with the current size, to
        /// onProgressChanged subscribers; with no subscribers the value is dropped.
        /// </summary>
        private int progressPercentage
        {
            set
            {
                if (onProgressChanged != null)
                {
                    onProgressChanged(this, value, size);
                }
            }
        }

        private string url;
        private HttpWebResponse response = null;
        /// <summary>
        /// Starts unsignalled and is reset before each request, so a signal left from an earlier
        /// call cannot release WaitOne early.
        /// </summary>
        private ManualResetEvent mreAsyncHttpWebRequest = new ManualResetEvent(false);
        private bool success = true;
        private string errorMessage = "";
        /// <summary>
        /// Content-Length of the last download response; it stays -1 until a download response
        /// arrives, and HttpWebResponse also reports -1 when the header is absent.
        /// </summary>
        private long size = -1;
        

        #endregion

        public HttpGetRequest(string url)
        {
            try
            {
                this.url = url;
            }
            catch (Exception ex)
            {
                Log.WriteLog("HttpGetRequest", "HttpGetRequest", ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace, LogType.EXCEPTION);
            }            
        }

        public string Execute(out string errMsg, out bool operationSuccesfull)
        {
            errMsg = "";
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
                webRequest.Method = "GET";
                // Clears the results of any earlier call before starting, because the callback
                // writes into these same fields.
                response = null;
                success = false;
                mreAsyncHttpWebRequest.Reset();               
                // The request is passed as async state so the callback can fetch it from
                // AsyncState and finish it with EndGetResponse.
                webRequest.BeginGetResponse(obj => GetResponseCallback(obj), webRequest);                
                // Blocks until GetResponseCallback sets the event, which its finally block does
                // even when EndGetResponse throws.
                mreAsyncHttpWebRequest.WaitOne();
                if (success)
                {
                    // The callback leaves the response open for this thread to read, and this
                    // using disposes it once the body has been read.
                    using (response)
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                string returnValue= reader.ReadToEnd();                                
                                operationSuccesfull = true;
                                return returnValue;
                            }

                        }
                        
                    }
                }
                else
                {
                    operationSuccesfull = false;
                    errMsg = errorMessage;
                    return "";
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("HttpGetRequest", "Execute", ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace, LogType.EXCEPTION);               
                operationSuccesfull = false;
                errMsg = ex.Message;
                return "";
            }
        }

        public void DownloadFile(string destinationPath, out string errMsg, out bool operationSuccesfull) 
        {
            errMsg = "";
            try
            {
                // errorMessage is cleared here because the download callback writes it only on
                // failure.
                success = false;
                errorMessage = "";
                HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
                webRequest.Method = "GET";
                mreAsyncHttpWebRequest.Reset();
                // The lambda captures destinationPath so that the two-argument callback overload
                // receives it.
                webRequest.BeginGetResponse(obj => GetResponseCallback(obj, destinationPath), webRequest);                
                mreAsyncHttpWebRequest.WaitOne();
                if (success)
                {
                    operationSuccesfull = true;
                }
                else
                {
                    operationSuccesfull = false;
                    errMsg = errorMessage;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("HttpGetRequest", "DownloadFile", ex.Message, LogType.EXCEPTION);    
                operationSuccesfull = false;
                errMsg = ex.Message; 
            }            
        }

        /// <summary>
        /// Finishes a DownloadFile request on a worker thread by reading the body in 32 KB chunks
        /// into a file that File.Create makes new or overwrites, reporting progress after each
        /// chunk.
        /// </summary>
        private void GetResponseCallback(IAsyncResult asynchronousResult, string destinationPath)
        {
            try
            {
                // get the HttpWebRequest from IAsyncResult
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;

                // end the request and get the response stream
                using (HttpWebResponse response = (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult))
                {
                    size = response.ContentLength;

                    Stream streamResponse = response.GetResponseStream();                    
                    int bufferSize = 1024 * 32;
                    byte[] byteBuffer = new byte[bufferSize];
                    int readSize = 0;
                    int totalReceiveSize = 0;
                    using (FileStream streamToWrite = File.Create(destinationPath))
                    {
                        // Read returns 0 only at the end of the stream and may return fewer bytes
                        // than asked, so readSize, not bufferSize, drives both the write and the
                        // count.
                        while ((readSize = streamResponse.Read(byteBuffer, 0, bufferSize)) != 0)
                        {
                            totalReceiveSize += readSize;
 
                            streamToWrite.Write(byteBuffer, 0, readSize);
                            // Example: with size 200000, after two 32768-byte chunks
                            // totalReceiveSize is 65536, which gives 32.768 and so 32.
                            int percent = (int)(((double)totalReceiveSize / (double)size) * 100);

                            // Skips 0 for early chunks and also skips negative values, which occur
                            // when size is -1; with no Content-Length, no progress is ever raised.
                            if (percent > 0)
                            {
                                progressPercentage = percent;
                            }

                        }

                    }

                }
                // Set only after the file stream has closed, so a reported success means the file
                // was fully written.
                success = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                string innerExceptionMessage = "";
                // The inner message goes only into the log, while errorMessage keeps just the
                // outer message.
                if (ex.InnerException != null)
                {
                    innerExceptionMessage = ex.InnerException.Message; 
                }
                success = false;
                Log.WriteLog("HttpGetRequest", "GetResponseCallback", ex.Message + "\nInner Exception: " + innerExceptionMessage + Environment.NewLine + "StackTrace:" + ex.StackTrace, LogType.EXCEPTION);
            }
            finally 
            {
                // Runs on every path; without it DownloadFile would wait forever after a failure.
                mreAsyncHttpWebRequest.Set();
            }
        }


        /// <summary>
        /// Finishes an Execute request by storing the open response in the shared field for Execute
        /// to read and dispose, then recording success or the error message.
        /// </summary>
        private void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                errorMessage = "";
                // get the HttpWebRequest from IAsyncResult
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;


                // end the request and get the response
                response = (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult);
                success = true;
            }
            catch (Exception ex)
            {
                Log.WriteLog("HttpGetRequest", "GetResponseCallback", ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace, LogType.EXCEPTION);
                errorMessage = ex.Message;
                success = false;
            }
            finally
            {
                mreAsyncHttpWebRequest.Set();
            }
        }
        
    }
    
}
