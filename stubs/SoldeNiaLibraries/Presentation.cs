// Stand-in for the maker's SoldeNia.Standard library, which can't be had here:
// a presentation as the presentations API (MAPI) answers it.
namespace SoldeNia.Standard.Models;

public class Presentation
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string GroupId { get; set; } = string.Empty;
    public bool IsDataEnabled { get; set; }
    public bool IsArchived { get; set; }

    public override string ToString() => Name;
}
