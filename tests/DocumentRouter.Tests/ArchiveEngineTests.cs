/*
 * Exercises AlchemyClient against the sample server copy that ArchiveFixture builds once for the
 * whole class, so every test here shares one Inbox and one Archive database, and what one test
 * adds, copies or changes stays there for the others. Most calls return a bool and pass
 * Client.GetError() as the assertion message, so a failing call shows the client's own error text.
 * NewFile supplies source files for AddItem. Document reads an item back by database and ID. Found
 * runs a one-field profile search and returns the full titles it finds.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// Each call makes a fresh folder named "in-" plus a GUID, so two tests can use the same
        /// file name without clashing. The folder lies inside the server copy, so the fixture's
        /// Dispose deletes it with everything else.
        /// </summary>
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
            // folderId goes in as the target folder, 3, and comes back through ref as the new
            // document's ID, which the next line reads back.
            int folderId = 3;
            Assert.True(Client.AddItem(ArchiveFixture.Archive, "", "", "", NewFile("Contract schoonmaak.txt", "Contract voor de schoonmaak."), "Contract schoonmaak.txt", "Contract schoonmaak", ref folderId, null), Client.GetError());
            Item item = Client.GetItemByDatabaseAndID(ArchiveFixture.Archive, folderId);
            Assert.Equal("Contract schoonmaak", item.Title);
            // The parent check shows that the document was placed under folder 3 and not somewhere
            // else in the tree.
            Assert.Equal(3, item.Navigate(AuPosEnum.auPosParent).ID);

            // PutFieldValue takes the item by ref, and GetFieldValue then reads the same item
            // back, so the value is checked on that object.
            Assert.True(Client.PutFieldValue(ref item, "Afzender", "Schoonmaakbedrijf Blink"), Client.GetError());
            Assert.Equal("Schoonmaakbedrijf Blink", Client.GetFieldValue(ref item, "Afzender"));
        }
    
        private Item Document(string database, int id)
        {
            return Client.GetItemByDatabaseAndID(database, id);
        }

        private ArrayList Found(string database, string field, string value)
        {
            Hashtable query = new Hashtable();
            query.Add(field, value);
            ArrayList titles = new ArrayList();
            foreach (DataRow row in Client.GetDocuments(database, ref query).Rows)
                titles.Add(row["_FullTitle"]);
            return titles;
        }

        [Fact]
        public void TypedFieldsAreWrittenReadAndCleared()
        {
            Item item = Document(ArchiveFixture.Inbox, 3);
            // Every typed field takes its value as text. Paginas takes an integer and Bedrag a
            // number with a decimal point. Ontvangen comes back as a date at midnight, dropping
            // 15:30, while Verwerkt keeps the time.
            Assert.True(Client.PutFieldValue(ref item, "Paginas", "12"), Client.GetError());
            Assert.True(Client.PutFieldValue(ref item, "Bedrag", "99.5"), Client.GetError());
            Assert.True(Client.PutFieldValue(ref item, "Ontvangen", "2026-12-01 15:30"), Client.GetError());
            Assert.True(Client.PutFieldValue(ref item, "Verwerkt", "2026-12-01 15:30"), Client.GetError());
            Assert.Equal(12, item.get_Field("Paginas"));
            // The last argument compares the double to 3 decimal places, so the 99.5 is checked
            // without exact binary equality.
            Assert.Equal(99.5, (double)item.get_Field("Bedrag"), 3);
            Assert.Equal(new DateTime(2026, 12, 1), item.get_Field("Ontvangen"));
            Assert.Equal(new DateTime(2026, 12, 1, 15, 30, 0), item.get_Field("Verwerkt"));

            // An empty string clears a typed field and a text field alike; GetFieldValue then
            // gives an empty string.
            Assert.True(Client.PutFieldValue(ref item, "Paginas", ""), Client.GetError());
            Assert.True(Client.PutFieldValue(ref item, "Afzender", ""), Client.GetError());
            Assert.Equal("", Client.GetFieldValue(ref item, "Paginas"));
            Assert.Equal("", Client.GetFieldValue(ref item, "Afzender"));
            // Text that is not a number is refused for the integer field Paginas, so the call
            // returns false.
            Assert.False(Client.PutFieldValue(ref item, "Paginas", "twaalf"));
        }

        [Fact]
        public void ProfileSearchesMatchWordsWildcardsDatesAndEmptyFields()
        {
            Assert.Equal(new[] { "Offerte Bouwbedrijf Jansen" }, Found(ArchiveFixture.Inbox, "Afzender", "jansen").ToArray());
            // A value between asterisks matches any sender containing utrecht; the three titles
            // must come back in exactly this order.
            Assert.Equal(new[] { "Uitnodiging vergadering", "Jaarverslag 2025", "Aanvraag subsidie" }, Found(ArchiveFixture.Inbox, "Afzender", "*utrecht*").ToArray());
            // A value that starts with "> " compares dates, so only documents received after 10
            // November 2026 are found.
            Assert.Equal(new[] { "Klacht levering" }, Found(ArchiveFixture.Inbox, "Ontvangen", "> 2026-11-10").ToArray());
            // An empty date counts as day 0; "not *" finds built documents only.
            Assert.Contains("Aanvraag subsidie", Found(ArchiveFixture.Inbox, "Gelezen op", "< 1900-01-01").Cast<string>());
            Assert.Equal(new[] { "Jaarverslag 2025" }, Found(ArchiveFixture.Inbox, "Afdeling", "not *").ToArray());
        }

        [Fact]
        public void FullTextSearchFindsWordsInTitlesAndStoredText()
        {
            Hashtable query = new Hashtable();
            // The FULLTEXT key searches titles and stored text instead of a profile field. This
            // pair of words finds exactly one document.
            query.Add("FULLTEXT", "dozen ontbraken");
            DataTable found = Client.GetDocuments(ArchiveFixture.Inbox, ref query);
            Assert.Equal("Klacht levering", Assert.Single(found.Rows.Cast<DataRow>())["_FullTitle"]);

            // The same Hashtable is reused with its FULLTEXT entry replaced, because GetDocuments
            // takes the query by ref.
            query["FULLTEXT"] = "jaarverslag";
            Assert.Single(Client.GetDocuments(ArchiveFixture.Inbox, ref query).Rows.Cast<DataRow>());
        }

        [Fact]
        public void CopyIntoAFolderPlainlyAndAsACompoundVersion()
        {
            // first goes in as target folder 1 and comes back as the copy's ID. The false argument
            // asks for a plain copy of Inbox item 5.
            int first = 1;
            Assert.True(Client.CopyItem(ArchiveFixture.Inbox, 5, ArchiveFixture.Archive, ref first, false), Client.GetError());
            Item copy = Document(ArchiveFixture.Archive, first);
            Assert.Equal("Jaarverslag 2025", copy.Title);
            Assert.Equal(1, copy.Navigate(AuPosEnum.auPosParent).ID);

            // second is set to 1 again, because first was overwritten with the copy's ID. The true
            // argument asks for a compound version.
            int second = 1;
            Assert.True(Client.CopyItem(ArchiveFixture.Inbox, 5, ArchiveFixture.Archive, ref second, true), Client.GetError());
            Item version = Document(ArchiveFixture.Archive, second);
            // The new copy takes the place of the earlier one, which becomes its first child.
            Assert.Equal(first, version.Navigate(AuPosEnum.auPosFirstChild).ID);
            // The version stays in folder 1, the same folder as the plain copy it now holds as its
            // first child.
            Assert.Equal(1, version.Navigate(AuPosEnum.auPosParent).ID);
        }

        [Fact]
        public void DeleteRemovesTheDocumentAndItsFile()
        {
            int folder = 4;
            // folder goes in as 4 and comes back as the new document's ID, which both the lookup
            // and the delete then use.
            Assert.True(Client.AddItem(ArchiveFixture.Inbox, "", "", "", NewFile("Oud.txt", "weg"), "Oud.txt", "Oud", ref folder, null), Client.GetError());
            // Path is the file the engine keeps for the document, which is not the source written
            // by NewFile. Deleting the document must remove that stored file.
            string stored = Document(ArchiveFixture.Inbox, folder).Path;
            Assert.True(File.Exists(stored));
            Assert.True(Client.DeleteItemByID(ArchiveFixture.Inbox, "", "", "", folder), Client.GetError());
            // After the delete, a lookup by the old ID gives null.
            Assert.Null(Document(ArchiveFixture.Inbox, folder));
            Assert.False(File.Exists(stored));
        }

        [Fact]
        public void RetrieveWritesTheStoredFile()
        {
            // The test never creates the "out-" folder in the target path, so the call has to
            // create it as it writes the file.
            string target = Path.Combine(fixture.ServerFolder, "out-" + Guid.NewGuid().ToString("N"), "offerte.txt");
            Assert.True(Client.RetrieveItem(ArchiveFixture.Inbox, 2, target, true, true), Client.GetError());
            Assert.Contains("offerte voor de verbouwing", File.ReadAllText(target));
        }

        [Fact]
        public void ChildFoldersOfTheRootAndOfAFolder()
        {
            ArrayList folders = new ArrayList();
            // ID 0 asks for the root's child folders. Only the first two titles are compared, so
            // any further folders at the root do not affect the test.
            Assert.True(Client.GetChildFolders(ArchiveFixture.Archive, 0, ref folders), Client.GetError());
            Assert.Equal(new[] { "Facturen", "Contracten" }, folders.Cast<AuItem>().Select(f => f.Title).Take(2).ToArray());

            ArrayList subfolders = new ArrayList();
            // Folder 1 must have exactly one subfolder, titled 2026.
            Assert.True(Client.GetChildFolders(ArchiveFixture.Archive, 1, ref subfolders));
            Assert.Equal(new[] { "2026" }, subfolders.Cast<AuItem>().Select(f => f.Title).ToArray());
        }

        [Fact]
        public void FieldListAndLookupValues()
        {
            DataTable fields = null;
            Assert.True(Client.GetFieldNames(ArchiveFixture.Inbox, ref fields), Client.GetError());
            // DataTable.Select filters the field list; Single fails the test if Afdeling is
            // missing or listed twice.
            DataRow afdeling = fields.Select("FieldName = 'Afdeling'").Single();
            Assert.Equal("auDataText", afdeling["DataType"]);
            Assert.Equal("Afdelingen", afdeling["LookupTable"]);
            Assert.Equal("auFieldTitle", fields.Select("FieldName = 'Title'").Single()["FieldType"]);

            string[] values = null;
            bool strict = false;
            // Both the values and the strict flag come back through ref. For this table the flag
            // is expected to be true.
            Assert.True(Client.GetLookupTableValues(ArchiveFixture.Inbox, "Afdelingen", ref values, ref strict), Client.GetError());
            Assert.Equal(new[] { "Inkoop", "Verkoop", "Financien" }, values);
            Assert.True(strict);
        }

        [Fact]
        public void AddedFieldTakesAnIndexingMethodOfTheDatabaseOnly()
        {
            Assert.True(Client.AddDatabaseField(ArchiveFixture.Archive, "Kenmerk", AuDataTypeEnum.auDataText), Client.GetError());
            // Adding a field with a name that already exists is refused.
            Assert.False(Client.AddDatabaseField(ArchiveFixture.Archive, "Kenmerk", AuDataTypeEnum.auDataText));
            Assert.True(Client.SetDatabaseFieldIndexingMethod(ArchiveFixture.Archive, "Kenmerk", "DataGrabber"), Client.GetError());
            // Only an indexing method the database knows is accepted; the unknown name "Onbekend"
            // is refused.
            Assert.False(Client.SetDatabaseFieldIndexingMethod(ArchiveFixture.Archive, "Kenmerk", "Onbekend"));

            DataTable fields = null;
            Assert.True(Client.GetFieldNames(ArchiveFixture.Archive, ref fields));
            Assert.Equal("DataGrabber", fields.Select("FieldName = 'Kenmerk'").Single()["IndexingMethod"]);
        }

        [Fact]
        public void BuildMarksUnbuiltDocumentsBuilt()
        {
            int folder = 3;
            // The newly added document is left unbuilt, which is why the count below must be
            // nonzero before the build.
            Assert.True(Client.AddItem(ArchiveFixture.Archive, "", "", "", NewFile("Nieuw.txt", "nieuw"), "Nieuw.txt", "Nieuw", ref folder, null), Client.GetError());
            Database db = null;
            Assert.True(Client.SelectDatabase(ArchiveFixture.Archive, ref db));
            Assert.NotEqual(0, db.UnbuiltDocCount);
            Assert.True(Client.Build(ArchiveFixture.Archive, "", "", "", 0, true), Client.GetError());
            // The same db object, selected before the build, is expected to show zero unbuilt
            // documents afterwards and the new document as the last one built.
            Assert.Equal(0, db.UnbuiltDocCount);
            Assert.Equal(folder, db.LastBuiltID);
            // Nothing left to build still succeeds, with a note.
            Assert.True(Client.Build(ArchiveFixture.Archive, "", "", "", 0, true));
            Assert.Contains("No documents", Client.GetError());
        }

        [Fact]
        public void DatabasePasswordIsChangedWithTheOldOne()
        {
            // The old password is empty at first. Setting geheim works, and a wrong old password
            // is refused. The last call uses the correct old password to put back the empty
            // password the database started with.
            Assert.True(Client.SetDatabasePassword(ArchiveFixture.Inbox, "", "geheim"), Client.GetError());
            Assert.False(Client.SetDatabasePassword(ArchiveFixture.Inbox, "fout", "anders"));
            Assert.True(Client.SetDatabasePassword(ArchiveFixture.Inbox, "geheim", ""), Client.GetError());
        }
    }
}
