using System;
using System.Collections;
using System.Data;
using System.IO;
using Alchemy;
using AltaLix;
using Xunit;

namespace DocumentRouter.Tests
{
    public class ArchiveEngineTests : IClassFixture<ArchiveFixture>
    {
        private readonly ArchiveFixture fixture;
        private AlchemyClient Client { get { return fixture.Client; } }

        public ArchiveEngineTests(ArchiveFixture fixture)
        {
            this.fixture = fixture;
        }

        private string NewFile(string name, string text)
        {
            string folder = Path.Combine(fixture.ServerFolder, "in-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void AddedDocumentLandsInTheFolderAndKeepsItsFields()
        {
            int folderId = 3;
            Assert.True(Client.AddItem(ArchiveFixture.Archive, "", "", "", NewFile("Contract schoonmaak.txt", "Contract voor de schoonmaak."), "Contract schoonmaak.txt", "Contract schoonmaak", ref folderId, null), Client.GetError());
            Item item = Client.GetItemByDatabaseAndID(ArchiveFixture.Archive, folderId);
            Assert.Equal("Contract schoonmaak", item.Title);
            Assert.Equal(3, item.Navigate(AuPosEnum.auPosParent).ID);

            Assert.True(Client.PutFieldValue(ref item, "Afzender", "Schoonmaakbedrijf Blink"), Client.GetError());
            Assert.Equal("Schoonmaakbedrijf Blink", Client.GetFieldValue(ref item, "Afzender"));
        }
    }
}
