namespace LANNOLOR.Amelia.Tools.BatchManager
{
    /// <summary>
    /// The view of BatchManagerPresenter; the presenter calls nothing on it.
    /// </summary>
    public interface IBatchManagerView
    {
    }
}
