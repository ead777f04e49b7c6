// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISQLSyntax): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISQLSyntax
    {
        void ParseColumnName(string FullName, out string dbName, out string ownerName, out string TableName, out string columnName);
        string QualifyColumnName(string TableName, string columnName);
        void ParseTableName(string FullName, out string dbName, out string ownerName, out string TableName);
        string QualifyTableName(string dbName, string ownerName, string TableName);
        string GetSpecialCharacter(esriSQLSpecialCharacters sqlSC);
        string GetInvalidCharacters();
        string GetFunctionName(esriSQLFunctionName sqlFunc);
        bool GetStringComparisonCase();
        int GetSupportedPredicates();
    }
}
