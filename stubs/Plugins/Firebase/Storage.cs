// Stand-in for Firebase Storage (Firebase.Storage): no Firebase server, so the bucket is a folder under the data folder
// (persistentDataPath/firebase-storage/<bucket>/<path>). Uploads write files there, downloads copy them out, and a
// download URL is the file:// URL of the stored file. Tasks complete at once; a missing file faults the task.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Storage
{
    public sealed class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

        /// <summary>gs://bucket/path or http(s)://host/.../path: the host or bucket names the folder, the path the file.</summary>
        public StorageReference GetReferenceFromUrl(string fullUrl)
        {
            var uri = new Uri(fullUrl);
            return new StorageReference(uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).Trim('/'));
        }
    }

    public sealed class StorageReference
    {
        readonly string bucket;

        internal StorageReference(string bucket, string path) { this.bucket = bucket; Path = path; }

        public string Path { get; }

        string FilePath => System.IO.Path.Combine(Application.persistentDataPath, "firebase-storage", bucket, Path);

        public StorageReference Child(string pathString) =>
            new StorageReference(bucket, (Path + "/" + pathString.Trim('/')).Trim('/'));

        Task Store(byte[] bytes)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
            File.WriteAllBytes(FilePath, bytes);
            Debug.Log("Firebase Storage: stored " + Path + " (" + bytes.Length + " bytes)");
            return Task.CompletedTask;
        }

        public Task PutFileAsync(string filePath)
        {
            try { return Store(File.ReadAllBytes(filePath.StartsWith("file://") ? new Uri(filePath).LocalPath : filePath)); }
            catch (IOException e) { return Task.FromException(e); }
        }

        public Task<Uri> GetDownloadUrlAsync() =>
            File.Exists(FilePath) ? Task.FromResult(new Uri(FilePath)) : Task.FromException<Uri>(NotFound());

        public Task GetFileAsync(string destinationFilePath)
        {
            if (!File.Exists(FilePath)) return Task.FromException(NotFound());
            string target = destinationFilePath.StartsWith("file://") ? new Uri(destinationFilePath).LocalPath : destinationFilePath;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(target)));
            File.Copy(FilePath, target, true);
            return Task.CompletedTask;
        }

        Exception NotFound() => new FileNotFoundException("Object does not exist at location: " + Path);
    }
}
