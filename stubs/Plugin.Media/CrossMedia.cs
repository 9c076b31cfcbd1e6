// Stand-in for Xam.Plugin.Media, which no registry serves and which needs a phone's photo
// picker: PickPhotoAsync opens the picker, and the task ends when the device answers with a file
// or with none.
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}

namespace Plugin.Media
{
    public class Media
    {
        TaskCompletionSource<MediaFile> picker;

        public bool IsPickerOpen => picker != null;

        public Task<MediaFile> PickPhotoAsync()
        {
            picker = new TaskCompletionSource<MediaFile>();
            return picker.Task;
        }

        /// <summary>
        /// The device's answer to the open picker: a file's path, or null when none was chosen.
        /// </summary>
        public void AnswerPicker(string path)
        {
            var open = picker;
            picker = null;
            open.SetResult(path == null ? null : new MediaFile(path));
        }
    }

    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }
}
