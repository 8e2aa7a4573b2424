namespace Alveren.Feanor.Model
{
    /// <summary>
    /// A chamber from the MIDS inventory: its inventory number and description
    /// </summary>
    public class Chamber
    {
        public int MIDS { get; set; }
        public string Description { get; set; }
    }
}
