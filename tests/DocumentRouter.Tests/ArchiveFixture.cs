/*
 * Builds the environment shared by one test class. It finds the repository root from the test
 * binaries' folder, copies the sample server into a new temp folder, and points ALCHEMY_SERVER at
 * that copy. Only then does it create the client. Dispose deletes the copy, along with anything
 * the tests wrote into it.
 */
using System;
using System.IO;
using Alchemy;

namespace DocumentRouter.Tests
{
    /// <summary>A copy of the sample Alchemy Server (stubs/AlchemyServer) for one test class, and an
    /// AlchemyClient on the archive engine stand-in, as the site creates it.</summary>
    public class ArchiveFixture : IDisposable
    {
        public static readonly string RepositoryRoot = FindRoot();
        public readonly string ServerFolder = Path.Combine(Path.GetTempPath(), "docrouter-server-" + Guid.NewGuid().ToString("N"));
        public readonly AlchemyClient Client;
        public const string Inbox = "alchemy://localhost:3234/Inkomend/Inkomend.ald";
        public const string Archive = "alchemy://localhost:3234/Archief/Archief.ald";

        public ArchiveFixture()
        {
            Copy(Path.Combine(RepositoryRoot, "stubs", "AlchemyServer"), ServerFolder);
            Environment.SetEnvironmentVariable("ALCHEMY_SERVER", ServerFolder);
            Client = new AlchemyClient(auLicense.Build);
        }

        private static string FindRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one folder at a time until it finds DocumentRouter.sln. Above the drive
            // root, GetDirectoryName gives null, and Path.Combine then throws.
            while (!File.Exists(Path.Combine(folder, "DocumentRouter.sln")))
                folder = Path.GetDirectoryName(folder);
            return folder;
        }

        private static void Copy(string from, string to)
        {
            // Copies the files of each folder, then recurses into each subfolder. File.Copy does
            // not overwrite, which works here because the target folder is new.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        public void Dispose()
        {
            // Deletes recursively, so files added by the tests go too.
            Directory.Delete(ServerFolder, true);
        }
    }
}
