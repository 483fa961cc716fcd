namespace BusinessLogicLibrary
{
    public struct stField
    {
        public string sName;
        public string sValue;
    }

    public struct stFile
    {
        public string sFilename;
        public int nItemID;
        public string sDatabase;
        public string sDBFolder;
        public stField[] aFields;
    }
}
