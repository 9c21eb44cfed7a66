// Stands in for Mono.Android's Java.IO and Java.Nio.Channels: files on this machine's disk.
using System;
using System.IO;

namespace Java.IO
{
    public class IOException : Exception
    {
        public void PrintStackTrace() => Console.Error.WriteLine(this);
    }

    public class File
    {
        public File(string pathname) { Path = pathname.Length > 1 ? pathname.TrimEnd('/') : pathname; }
        public File(File parent, string child) : this(parent.Path + "/" + child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool Mkdirs() { bool made = !Exists(); Directory.CreateDirectory(Path); return made; }

        public bool Delete()
        {
            try
            {
                if (Directory.Exists(Path)) Directory.Delete(Path); else System.IO.File.Delete(Path);
                return true;
            }
            catch (System.IO.IOException) { return false; }
        }
    }

    public class FileInputStream
    {
        public FileInputStream(File file) { Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.Path, FileMode.Open, FileAccess.Read)); }
        public Java.Nio.Channels.FileChannel Channel { get; }
        public void Close() => Channel.Stream.Dispose();
    }

    public class FileOutputStream
    {
        public FileOutputStream(File file) { Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.Path, FileMode.Create, FileAccess.Write)); }
        public Java.Nio.Channels.FileChannel Channel { get; }
        public void Close() => Channel.Stream.Dispose();
    }
}

namespace Java.Nio.Channels
{
    public class FileChannel
    {
        internal readonly Stream Stream;
        internal FileChannel(Stream stream) { Stream = stream; }

        public long Size() => Stream.Length;

        /// <summary>
        /// Moves this stream's position and copies with a single Read, unlike Java's transferTo,
        /// which leaves the source channel's position unchanged.
        /// </summary>
        public long TransferTo(long position, long count, FileChannel target)
        {
            Stream.Position = position;
            byte[] buffer = new byte[count];
            int read = Stream.Read(buffer, 0, buffer.Length);
            target.Stream.Write(buffer, 0, read);
            return read;
        }
    }
}
