/*
 * For the project, subproject and step given on the command line, prints what each MIDSinterface
 * call returns: the descriptions and customer, the used and planned chamber, the subproject and
 * step lists, and the temperature and humidity reading.
 */
using System;

using Alveren.Feanor.MIDSInterface;

namespace Alveren.Feanor.Example
{
    /// <summary>
    /// Shows the library's calls for one step: Example PROJECT SUBPROJECT STEP (a P project number)
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Needs three integer arguments; fewer throws IndexOutOfRangeException and a
            // non-numeric one throws FormatException, both before any query runs.
            int project = int.Parse(args[0]);
            int subproject = int.Parse(args[1]);
            int step = int.Parse(args[2]);

            var builder = MIDSinterface.GetProject(project, subproject, step);
            Console.WriteLine($"Project: {builder.ProjectDescription}");
            Console.WriteLine($"Customer: {builder.Customer}");
            Console.WriteLine($"Subproject: {builder.SubProjectDescription}");
            Console.WriteLine($"Step: {builder.StepDescription}");

            var used = MIDSinterface.GetChamber(project, subproject, step);
            Console.WriteLine($"Used chamber: {used.MIDS} {used.Description}");
            var planned = MIDSinterface.GetPlannedChamber(project, subproject, step);
            Console.WriteLine($"Planned chamber: {planned.MIDS} {planned.Description}");

            // string.Join puts each list on one line; an empty list leaves only the label.
            Console.WriteLine("Subprojects: " + string.Join("; ", MIDSinterface.GetSubProjectList(project)));
            Console.WriteLine("Steps: " + string.Join("; ", MIDSinterface.GetStepList(project, subproject)));

            var (temp, humidity) = MIDSinterface.GetTemp();
            Console.WriteLine($"Temperature: {temp} Humidity: {humidity}");
        }
    }
}
