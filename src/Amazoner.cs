/*
 * Moves dictionary files between local disk and an Amazon S3 bucket under a key prefix, and can
 * list and delete them there. The constructor reads an optional proxy file once into _config, and
 * every S3 client made later uses it. UploadFiles and DownloadFiles each create the shared
 * TransferUtility, run the per-file helper for each dictionary in turn, then clear it, so the
 * helpers only work between those two steps. Upload stores each file's modified time as "realdate"
 * metadata. The listing reads that value back through GetRealDate, and download applies it as the
 * local last-write time.
 */
using System;
using System.IO;
using Amazon.S3;
using Amazon.S3.Transfer;
using Amazon.S3.Model;
using System.Diagnostics;
using Amazon;


namespace CloudDictionaries
{
    class Amazoner
    {
        /// <summary>
        /// Set only while UploadFiles or DownloadFiles runs; if a file fails, the thrown exception
        /// leaves it holding that run's utility instead of null.
        /// </summary>
        private TransferUtility _transferUtility = null;
        /// <summary>
        /// Stays null unless proxy.xml was read successfully; each client construction below checks
        /// it to decide whether to pass a proxy.
        /// </summary>
        private AmazonS3Config _config = null;
        /// <summary>
        /// The proxy file is read only here, so a changed proxy.xml takes effect only for a new
        /// instance.
        /// </summary>
        public Amazoner()
        {
            ParseProxy();
        }

        /// <summary>
        /// Uploads files to S3.
        /// </summary>
        /// <param name="bucket"></param>
        /// <param name="accessKey"></param>
        /// <param name="secretKey"></param>
        /// <param name="subfolder"></param>
        /// <param name="allFiles"></param>
        /// <param name="handler"></param>

        public void UploadFiles(string bucket, string accessKey, string secretKey, string subfolder, OBRIZODictionary[] allFiles, EventHandler<UploadProgressArgs> handler)
        {
            AmazonS3Client s3Client = null == _config ? new AmazonS3Client(accessKey, secretKey) : new AmazonS3Client(accessKey, secretKey, _config);
            _transferUtility = new TransferUtility(s3Client);
            // Files go up in array order, and the first failure throws with the dictionary name as
            // message, so later files are skipped while earlier ones stay in the bucket.
            foreach (OBRIZODictionary dictionary in allFiles)
            {
                if (UploadSingleFile(dictionary, bucket, subfolder, handler))
                {
                    Trace.WriteLine(dictionary.Name);
                }
                else
                {
                    throw new Exception(dictionary.Name);
                }
            }
            _transferUtility = null;
        }

        /// <summary>
        /// An empty array gives 0; FileInfo.Length throws for a file that does not exist.
        /// </summary>
        public static long CalculateTotalSize(string[] allFiles)
        {
            long size = 0;
            foreach (string fileName in allFiles)
            {
                FileInfo fileInfo = new FileInfo(fileName);
                size += fileInfo.Length;
            }
            return size;
        }

        /// <summary>
        /// Any exception is written to Trace and turned into false. The key is prefix plus Name
        /// plus the local file's extension, e.g. subfolder "user\abc", Name "en", Path
        /// "C:\d\en.dic" gives "user/abc/en.dic".
        /// </summary>
        private bool UploadSingleFile(OBRIZODictionary file, string bucket, string subfolder, EventHandler<UploadProgressArgs> handler)
        {
            bool good = true;
            try
            {
                // Backslashes become "/" and the prefix is then forced to end in "/", so
                // "user\\abc" and "user\\abc\\" both give keys under "user/abc/".
                subfolder = subfolder.Replace("\\", "/");
                if (!subfolder.EndsWith("/"))
                {
                    subfolder += "/";
                }
                TransferUtilityUploadRequest request = new TransferUtilityUploadRequest()
                {
                    BucketName = bucket,
                    FilePath = file.Path,
                    Key = subfolder + file.Name + Path.GetExtension(file.Path),
                    CannedACL = S3CannedACL.Private
                };
                // The handler is attached per request, so its progress events describe this one
                // file.
                request.UploadProgressEvent += handler;
                // Modified is formatted with the current culture, and GetRealDate parses it with
                // DateTime.Parse; S3 returns user metadata under the x-amz-meta- prefix, which is
                // the key read there.
                request.Metadata.Add("realdate", file.Modified.ToString());
                _transferUtility.Upload(request);
            }
            catch (Exception e)
            {
                good = false;
                Trace.WriteLine(e.ToString());
            }
            return good;
        }

        /// <summary>
        /// Path receives the key relative to the prefix, with extension, and Name drops the
        /// extension. For example, prefix "user/abc/" and key "user/abc/en.dic" give Path "en.dic"
        /// and Name "en". A key equal to the prefix leaves an empty name and is skipped. An empty
        /// result is a zero-length array, not null.
        /// </summary>
        public OBRIZODictionary[] GetFilesList(string accessKeyID, string secretAccessKeyID, string bucket, string subfolder)
        {
            OBRIZODictionary[] list = new OBRIZODictionary[0];
            IAmazonS3 client = null == _config ? new AmazonS3Client(accessKeyID, secretAccessKeyID) : new AmazonS3Client(accessKeyID, secretAccessKeyID, _config);
            ListObjectsRequest listRequest = new ListObjectsRequest();
            listRequest.BucketName = bucket;
            // The prefix is used exactly as passed, without the backslash and trailing-slash
            // handling the upload applies, so callers must pass it in key form.
            listRequest.Prefix = subfolder;
            do
            {
                ListObjectsResponse listResponse = client.ListObjects(listRequest);
                // The array grows by the current page after the entries already kept and is then
                // trimmed to the entries kept, so a truncated listing gathers every page.
                int j = list.Length;
                Array.Resize<OBRIZODictionary>(ref list, j + listResponse.S3Objects.Count);
                foreach (S3Object s3object in listResponse.S3Objects)
                {
                    string name = s3object.Key;
                    if (name.StartsWith(subfolder))
                    {
                        name = name.Substring(subfolder.Length);
                    }
                    if (!String.IsNullOrEmpty(name))
                    {
                        // The name drops everything from the last dot; a key with no dot keeps
                        // its whole name.
                        list[j].Name = name.LastIndexOf('.') < 0 ? name : name.Substring(0,name.LastIndexOf('.'));
                        list[j].Modified = s3object.LastModified;
                        // This makes one extra metadata request per object; if it fails, the S3
                        // LastModified value set above stays.
                        GetRealDate(client, bucket, s3object.Key, ref list[j].Modified);
                        list[j].Size = s3object.Size;
                        list[j++].Path = name;
                    }
                }
                Array.Resize<OBRIZODictionary>(ref list, j);
                // Paging continues from NextMarker; setting the request to null is what ends the
                // loop.
                if (listResponse.IsTruncated)
                {
                    listRequest.Marker = listResponse.NextMarker;
                }
                else
                {
                    listRequest = null;
                }
            } while (listRequest != null);
            return list;
        }

        /// <summary>
        /// Any failure, such as a failed request, missing metadata or an unparsable date, is
        /// swallowed and leaves modified unchanged.
        /// </summary>
        private void GetRealDate(IAmazonS3 client, string bucket, string key, ref DateTime modified)
        {
            try
            {
                GetObjectMetadataRequest request = new GetObjectMetadataRequest()
                {
                    BucketName = bucket,
                    Key = key
                };
                GetObjectMetadataResponse response = client.GetObjectMetadata(request);
                modified = DateTime.Parse(response.Metadata["x-amz-meta-realdate"]);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Downloads the specified S3 Object.
        /// </summary>
        /// <param name="bucket"></param>
        /// <param name="accessKeyID"></param>
        /// <param name="secretAccessKeyID"></param>
        /// <param name="subfolder"></param>
        /// <param name="files"></param>
        /// <param name="handler"></param>
        public void DownloadFiles(string bucket, string accessKeyID, string secretAccessKeyID, string subfolder, OBRIZODictionary[] files, EventHandler<WriteObjectProgressArgs> handler)
        {
            AmazonS3Client s3Client = null == _config ? new AmazonS3Client(accessKeyID, secretAccessKeyID) : new AmazonS3Client(accessKeyID, secretAccessKeyID, _config);
            _transferUtility = new TransferUtility(s3Client);
            // As with upload, files are fetched in order and the first failure stops the rest by
            // throwing.
            foreach (OBRIZODictionary dictionary in files)
            {
                if (!DownloadSingleFile(dictionary, bucket, subfolder, handler))
                {
                    throw new Exception(dictionary.Name);
                }
            }
            _transferUtility = null;
        }

        /// <summary>
        /// Here Path is the local destination, and the key uses only its file name, e.g.
        /// "C:\d\en.dic" with subfolder "user/abc" reads "user/abc/en.dic". Only AmazonS3Exception
        /// becomes false; other exceptions, such as file-system errors, propagate out of
        /// DownloadFiles.
        /// </summary>
        private bool DownloadSingleFile(OBRIZODictionary file, string bucket, string subfolder, EventHandler<WriteObjectProgressArgs> handler)
        {
            bool good = true;
            try
            {
                subfolder = subfolder.Replace("\\", "/");
                if (!subfolder.EndsWith("/"))
                {
                    subfolder += "/";
                }
                TransferUtilityDownloadRequest request = new TransferUtilityDownloadRequest()
                {
                    BucketName = bucket,
                    FilePath = file.Path,
                    Key = subfolder + Path.GetFileName(file.Path)
                };
                request.WriteObjectProgressEvent += handler;

                _transferUtility.Download(request);
                FileInfo fi = new FileInfo(file.Path);
                // Setting the write time to Modified makes the local file carry the date read from
                // the realdate metadata rather than the download time.
                fi.LastWriteTime = file.Modified;
            }
            catch (AmazonS3Exception e)
            {
                good = false;
                Trace.WriteLine(e.ToString());
            }
            return good;
        }

        /// <summary>
        /// The key is userID plus "/" plus file; backslashes are not converted here. Errors from
        /// the delete request propagate to the caller.
        /// </summary>
        public void DeleteFile(string accessKeyID, string secretAccessKeyID, string bucket, string userID, string file)
        {
            if (!userID.EndsWith("/"))
            {
                userID += "/";
            }

            DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest()
            {
                BucketName = bucket,
                Key = userID + file
            };

            IAmazonS3 client;
            if (_config == null)
            {
                client = new AmazonS3Client(accessKeyID, secretAccessKeyID);
            }
            else
            {
                client = new AmazonS3Client(accessKeyID, secretAccessKeyID, _config);
            }
            client.DeleteObject(deleteObjectRequest);
        }

        /// <summary>
        /// Expects proxy.xml beside the executable with /proxy/url and /proxy/port elements; a
        /// missing node or non-numeric port is swallowed and leaves _config null, so clients
        /// connect without a proxy.
        /// </summary>
        private void ParseProxy()
        {
            try
            {
                if (File.Exists(System.Windows.Forms.Application.StartupPath + @"\proxy.xml"))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(System.Windows.Forms.Application.StartupPath + @"\proxy.xml");
                    string url = doc.SelectSingleNode("/proxy/url").InnerText;
                    string port = doc.SelectSingleNode("/proxy/port").InnerText;
                    _config = new AmazonS3Config() { ProxyHost = url, ProxyPort = Convert.ToInt32(port) };
                }
            }
            catch (Exception)
            {
                
            }
        }
    }
}
