namespace Smartphone.App.Android.Business.Tasks
{
    /// <summary>
    /// What the document-scan activity offers to take a page from (its "selectContent" extra).
    /// </summary>
    public enum UploadTypes
    {
        AllFiles
    }
}
