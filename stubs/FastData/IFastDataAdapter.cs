// Stand-in for the outside data-access library's adapter interface. Only its name is used here:
// CommandResult holds an adapter and hands it back, so the interface is empty.
namespace Quest.FastData
{
    /// <summary>
    /// A data adapter of the outside data-access library.
    /// </summary>
    public interface IFastDataAdapter
    {
    }
}
