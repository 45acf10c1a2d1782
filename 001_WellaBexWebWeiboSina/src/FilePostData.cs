/*
 * Holds one file field of a multipart/form-data post. The two constructors for ASP.NET uploads
 * hand their file name, input stream and content type to the stream constructor. That constructor
 * reads the stream to its end as text and chains to the string constructor, which sets all four
 * properties.
 */
using System.IO;
using System.Text;
using System.Web;

namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// A file sent as a field of a multipart/form-data post; its content is text in the SDK's Encoding.
    /// </summary>
    public class FilePostData
    {
        public FilePostData(string fileName, string content, string fieldName, string contentType)
        {
            this.FileName = fileName;
            this.Content = content;
            this.FieldName = fieldName;
            this.ContentType = contentType;
        }

        public FilePostData(HttpPostedFileBase postFile, Encoding encoding, string fieldName)
            : this(postFile.FileName, postFile.InputStream, encoding, fieldName, postFile.ContentType) { }

        public FilePostData(HttpPostedFile postFile, Encoding encoding, string fieldName)
            : this(postFile.FileName, postFile.InputStream, encoding, fieldName, postFile.ContentType) { }

        /// <summary>
        /// Reading starts at the stream's current position. Passing false keeps a byte order mark
        /// from choosing an encoding other than the one given.
        /// </summary>
        public FilePostData(string fileName, Stream stream, Encoding encoding, string fieldName, string contentType)
            : this(fileName, new StreamReader(stream, encoding, false).ReadToEnd(), fieldName, contentType) { }

        public string FileName { get; private set; }

        public string Content { get; private set; }

        public string FieldName { get; private set; }

        public string ContentType { get; private set; }
    }
}
