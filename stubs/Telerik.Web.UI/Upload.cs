// Stand-in for the Telerik upload and progress controls: uploaded files come from the request's
// posted files, and the progress context keeps its values for the current request, where the
// progress area shows them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Upload
{
    [Flags]
    public enum ProgressIndicators
    {
        None = 0,
        TotalProgressBar = 1,
        TotalProgress = 2,
        TotalProgressPercent = 4,
        RequestSize = 8,
        FilesCountBar = 16,
        FilesCount = 32,
        FilesCountPercent = 64,
        SelectedFilesCount = 128,
        CurrentFileName = 256,
        TimeElapsed = 512,
        TimeEstimated = 1024,
        TransferSpeed = 2048,
        All = 4095
    }
}

namespace Telerik.Web.UI
{
    using Telerik.Web.UI.Upload;

    /// <summary>A file posted with the request.</summary>
    public class UploadedFile
    {
        private readonly HttpPostedFile postedFile;

        public UploadedFile(HttpPostedFile postedFile)
        {
            this.postedFile = postedFile;
        }

        /// <summary>The file's name without the client's folders.</summary>
        public string GetName()
        {
            return Path.GetFileName(postedFile.FileName.Replace('\\', '/'));
        }

        public void SaveAs(string fileName)
        {
            postedFile.SaveAs(fileName);
        }
    }

    public class UploadedFileCollection
    {
        private readonly HttpFileCollection files;

        public UploadedFileCollection(HttpFileCollection files)
        {
            this.files = files;
        }

        /// <summary>The file posted under the input's name, or null when none was sent.</summary>
        public UploadedFile this[string name]
        {
            get
            {
                HttpPostedFile file = files[name];
                return file == null || file.FileName.Length == 0 ? null : new UploadedFile(file);
            }
        }
    }

    public class RadUploadContext
    {
        private readonly UploadedFileCollection uploadedFiles;

        private RadUploadContext(HttpRequest request)
        {
            uploadedFiles = new UploadedFileCollection(request.Files);
        }

        public static RadUploadContext Current
        {
            get { return HttpContext.Current == null ? null : new RadUploadContext(HttpContext.Current.Request); }
        }

        public UploadedFileCollection UploadedFiles { get { return uploadedFiles; } }
    }

    /// <summary>Progress values of the current request.</summary>
    public class RadProgressContext
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static RadProgressContext Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null)
                    return null;
                var progress = context.Items[typeof(RadProgressContext)] as RadProgressContext;
                if (progress == null)
                    context.Items[typeof(RadProgressContext)] = progress = new RadProgressContext();
                return progress;
            }
        }

        public string this[string key]
        {
            get { string value; return values.TryGetValue(key, out value) ? value : null; }
            set { values[key] = value; }
        }
    }

    public class RadProgressManager : WebControl
    {
        /// <summary>
        /// Renders nothing in this stub. The Telerik manager writes the client script that drives
        /// the upload progress.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class ProgressAreaStrings
    {
        public string UploadedFiles { get; set; }
        public string TotalFiles { get; set; }
        public string CurrentFileName { get; set; }
    }

    /// <summary>Shows the current operation of the request's progress context.</summary>
    public class RadProgressArea : WebControl
    {
        private readonly ProgressAreaStrings localization = new ProgressAreaStrings();

        public RadProgressArea()
        {
            ProgressIndicators = ProgressIndicators.All;
        }

        public ProgressIndicators ProgressIndicators { get; set; }
        public ProgressAreaStrings Localization { get { return localization; } }

        /// <summary>
        /// Writes only the current operation text. This stub ignores ProgressIndicators and
        /// Localization, which in Telerik choose the bars and labels the area draws.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            RadProgressContext progress = RadProgressContext.Current;
            if (progress != null && progress["CurrentOperationText"] != null)
                writer.WriteEncodedText(progress["CurrentOperationText"]);
        }
    }
}
