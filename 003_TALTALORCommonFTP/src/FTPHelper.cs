/*
 * Wraps FtpWebRequest for uploading, downloading, deleting and creating folders on one FTP server
 * whose address and credentials are fixed at construction. Every remote path is built by appending
 * to the root URI formed in the constructor, and each operation creates its own request. An upload
 * first pings the host with retries. It then walks the target folder level by level, listing each
 * parent to see whether the next folder exists and creating it if not, and only then streams the
 * local file. Transfers and deletes rethrow failures as a plain Exception carrying only the
 * message, while the folder helpers report failure by returning false or nothing.
 */
using System;
using System.Net;
using System.IO;
using System.Net.NetworkInformation;

namespace TALTALOR.Common.FTP
{
    public class FTPHelper
    {
        /// <summary>
        /// Root URI that is prepended to every remote path; FtpDirectoryAndFile also uses its
        /// length to cut the folder part out of a full URI.
        /// </summary>
        private string ftpURI;
        private string ftpUserID;
        private string ftpServerIP;
        private string ftpPassword;
        private string ftpRemotePath;

        public FTPHelper(string FtpServerIP, string FtpUserID, string FtpPassword)
        {
            ftpServerIP = FtpServerIP;
            ftpUserID = FtpUserID;
            ftpPassword = FtpPassword;
            ftpURI = "ftp://" + ftpServerIP + "//.//";
        }


        public void FtpUpload(string localFile, string ftpPath)
        {
            // Throws after five failed pings, before any folder or file work starts.
            Ping();

            //上传文件夹及文件
            // ftpPath is a folder, with or without a trailing slash; each of its levels is created.
            FtpDirectoryAndFile(ftpURI + ftpPath + "/");
            FileInfo fileInfo = new FileInfo(localFile);
            
            // The remote name drops the last five characters of the local name, e.g.
            // "report.csv.part" is stored as "report.csv"; names shorter than five characters
            // throw before the local file is opened.
            FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(ftpURI + ftpPath + "/" + fileInfo.Name.Substring(0, fileInfo.Name.Length - 5));
            // The local file is opened before the try, and the finally block closes it once the
            // transfer ends, whether it succeeded or failed.
            FileStream fileStream = fileInfo.OpenRead();
            long stepContentLength = fileStream.Length;

            ftpWebRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);  //认证
            ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;
            ftpWebRequest.ContentLength = stepContentLength;
            // Ten seconds, given in milliseconds.
            ftpWebRequest.Timeout = 1000 * 10;
            try
            {
                //文件上传
                Stream newStream = ftpWebRequest.GetRequestStream();
                int length = 2048;
                byte[] buffer = new byte[length];
                int stepReadLength;

                // Copies in 2048-byte chunks until Read returns 0 at the end of the file; the last
                // chunk writes only the bytes actually read.
                while ((stepReadLength = fileStream.Read(buffer, 0, length)) > 0)
                {
                    newStream.Write(buffer, 0, stepReadLength);
                }
                newStream.Close();
                newStream.Dispose();
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception holding only the original message; the
                // original exception type and stack trace are not carried over.
                throw new Exception(ex.Message);
            }
            finally
            {
                fileStream.Close();
                // Abort releases the request and its connection whether the upload succeeded or
                // failed.
                ftpWebRequest.Abort();
                GC.Collect();
            }
        }

        /// <summary>
        /// Saves the remote file fileName, taken relative to the root URI, to filePath joined with
        /// a backslash; FileMode.Create overwrites any existing local file.
        /// </summary>
        public void Download(string filePath, string fileName)
        {
            try
            {
                FileStream outputStream = new FileStream(filePath + "\\" + fileName, FileMode.Create);

                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(ftpURI + fileName));
                ftpWebRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                ftpWebRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                ftpWebRequest.UseBinary = true;

                FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
                Stream ftpStream = ftpWebResponse.GetResponseStream();
                long cl = ftpWebResponse.ContentLength;
                int bufferSize = 2048;
                int readCount;
                byte[] buffer = new byte[bufferSize];

                // Reads once before the loop and again at the end of each pass, so an empty remote
                // file produces an empty local file.
                readCount = ftpStream.Read(buffer, 0, bufferSize);
                while (readCount > 0)
                {
                    outputStream.Write(buffer, 0, readCount);
                    readCount = ftpStream.Read(buffer, 0, bufferSize);
                }

                ftpStream.Close();
                outputStream.Close();
                ftpWebResponse.Close();
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);

            }
        }

        

        //删除文件
        public void Delete(string fileName)
        {
            try
            {
                // fileName is appended to the root URI, so it may include a relative folder path.
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(ftpURI + fileName));
                ftpWebRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                ftpWebRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                // Closes the control connection after this one command instead of keeping it open
                // for reuse.
                ftpWebRequest.KeepAlive = false;

                string result = String.Empty;
                FtpWebResponse response = (FtpWebResponse)ftpWebRequest.GetResponse();
                long size = response.ContentLength;
                Stream datastream = response.GetResponseStream();
                StreamReader sr = new StreamReader(datastream);
                result = sr.ReadToEnd();
                sr.Close();
                datastream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Pings the server and recurses with one fewer retry after each failed reply. For example,
        /// starting at 5, five failures log the counts 5, 4, 3, 2 and 1 to stderr, and the call
        /// with 0 throws. A successful reply ends the recursion without throwing.
        /// </summary>
        private void Ping(int retryTime = 5)
        {
            if (retryTime == 0)
            {
                throw new Exception("Can not connect to " + ftpServerIP + ".");
            }
            using (Ping ping = new Ping())
            {
                PingReply reply = ping.Send(ftpServerIP);
                if (reply.Status != IPStatus.Success)
                { //unsuccessful 
                    Console.Error.WriteLine(reply.Status.ToString() + string.Format("--------------- {0}", retryTime));
                    retryTime--;
                    Ping(retryTime);
                }
            }
        }

        //创建目录
        public void MakeDir(string dirName)
        {
            // Every failure, including a folder that already exists, is swallowed, so callers
            // cannot tell success from failure; FtpMakeDir returns the outcome as a bool instead.
            try
            {
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(ftpURI + dirName));
                ftpWebRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                ftpWebRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                ftpWebRequest.UseBinary = true;
                FtpWebResponse response = (FtpWebResponse)ftpWebRequest.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                ftpStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                return;
            }
        }



        /// <summary>
        /// 逐级判断目录是否存在，不存在则创建
        /// </summary>
        /// <param name="ftpPath"></param>
        public void FtpDirectoryAndFile(string ftpPath)
        {

            // ftpPath must start with ftpURI. With ftpURI + "a/b/", the last slash lies three
            // characters past the root, giving the substring "a/b" and the folders "a" then "b".
            // Without the trailing slash, "b" is dropped. A path no longer than the root makes
            // endIndex negative, and Substring throws.
            int rootLength = @ftpURI.Length;
            int endIndex = @ftpPath.LastIndexOf("/") - rootLength;

            String[] folderArray = ftpPath.Substring(rootLength, endIndex).Split('/');
            if (folderArray != null && folderArray.Length > 0)
            {
                string folderUrl = ftpURI;
                for (int index = 0; index < folderArray.Length; index++)
                {
                    string folder = folderArray[index];
                    // Skips the empty segments that doubled slashes produce.
                    if (folder != null && folder.Length > 0)
                    {
                        // folderUrl grows by one level per segment, so each check lists the parent
                        // just built; the result of FtpMakeDir is not checked, and the walk
                        // continues either way.
                        if (FtpDirIsExists(folderUrl, folder))
                        {
                            folderUrl = folderUrl + folder + "/";
                        }
                        else
                        {
                            FtpMakeDir(folderUrl + folder);
                            folderUrl = folderUrl + folder + "/";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 判断目录是否存在
        /// </summary>
        /// <param name="dirName"></param>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public bool FtpDirIsExists(string dirName, string folderName)
        {


            // This is a process-wide ServicePointManager setting that affects every later
            // connection in the application.
            ServicePointManager.DefaultConnectionLimit = 200;
            GC.Collect();

            FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(dirName));
            ftpWebRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
            // Asks the server for the names in dirName, one per line.
            ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectory;
            StreamReader streamReader = null;
            Stream ftpStream = null;
            bool isExists = false;

            try
            {

                using (FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse())
                {
                    ftpStream = ftpWebResponse.GetResponseStream();
                    streamReader = new StreamReader(ftpStream);
                    string dirRaw = streamReader.ReadToEnd();

                    streamReader.Close();
                    ftpStream.Close();

                    // Entries are split on CRLF and compared with folderName by exact,
                    // case-sensitive equality.
                    foreach (string str in dirRaw.Replace("\r\n", "#").Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (str.Equals(folderName))
                        {
                            isExists = true;
                            break;
                        }
                    }
                    GC.Collect();
                    return isExists;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a parent folder that does not exist, yields false, which
                // leads FtpDirectoryAndFile to try creating the folder.
                if (streamReader != null)
                {
                    streamReader.Close();
                }

                if (ftpStream != null)
                {
                    ftpStream.Close();
                }

                return false;
            }
            finally
            {
                if (ftpStream != null)
                {
                    ftpStream.Close();
                }
                // Abort runs after both the normal return and the error return.
                if (ftpWebRequest != null)
                {
                    ftpWebRequest.Abort();
                }
            }
        }


        /// <summary>  
        /// 建立目录  
        /// </summary>  
        /// <param name="dirName">创建的目录名</param>  
        public bool FtpMakeDir(string dirName)
        {

            FtpWebResponse ftpWebResponse = null;

            StreamReader streamReader = null;

            try
            {
                // dirName is a full URI, unlike MakeDir, which appends to the root. Returns true
                // once the server's reply has been read, and false on any error, including a
                // folder that already exists.
                FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(dirName));
                reqFTP.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                reqFTP.Method = WebRequestMethods.Ftp.MakeDirectory;
                reqFTP.UseBinary = true;

                ftpWebResponse = (FtpWebResponse)reqFTP.GetResponse();
                streamReader = new StreamReader(ftpWebResponse.GetResponseStream());
                streamReader.ReadToEnd();

                ftpWebResponse.Close();
                streamReader.Close();
                return true;
            }
            catch (Exception ex)
            {
                if (ftpWebResponse != null)
                {
                    ftpWebResponse.Close();
                }

                if (streamReader != null)
                {
                    streamReader.Close();
                }
                return false;
            }
        }


        public static string failFile;
        public static string failName;
        public static string failRemotePath;

    }
}
