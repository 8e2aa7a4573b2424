namespace Alveren.Feanor.Model
{
    /// <summary>
    /// A project step as read from the MIDS ERP database by GetProject and GetINVProject
    /// </summary>
    public class Project
    {
        public int ProjectID { get; set; }
        public int SubProject { get; set; }
        public int Step { get; set; }
        public string ProjectDescription { get; set; }
        public string Customer { get; set; }
        public string SubProjectDescription { get; set; }
        public string StepDescription { get; set; }
    }
}
