/*
 * Checks each public MIDSinterface call against fixed seed rows: project and step texts, used and
 * planned chambers, subproject and step lists, subproject table ids, row colors and the newest
 * sensor reading. A miss is expected as a placeholder value rather than an exception: "n/a" text,
 * chamber number 0, table id 0 or an empty list. A failing step query is expected as text starting
 * with "Exception".
 */
using System.Collections.Generic;
using System.Drawing;
using Xunit;

using Alveren.Feanor.MIDSInterface;

namespace Alveren.Feanor.MIDSInterface.Tests
{
    /// <summary>
    /// Runs each job of MIDSinterface against the local MariaDB loaded with tests/seed.sql.
    /// MIDSinterface keeps ids in static fields between calls, so all tests stay in this one
    /// class and never run in parallel.
    /// </summary>
    public class MIDSinterfaceTests
    {
        [Fact]
        public void GetProjectReadsTheStepByVolgorde()
        {
            // GetProject is expected to keep the bare &, the | and the tab, though
            // GetSubProjectList later lists this same subproject with &amp;.
            var project = MIDSinterface.GetProject(42, 1, 2);
            Assert.Equal("Climate & Shock", project.ProjectDescription);
            Assert.Equal("Acme | Labs", project.Customer);
            Assert.Equal("Thermal & cycling", project.SubProjectDescription);
            Assert.Equal("Soak\tat 85 C", project.StepDescription);

            // An unknown project fills all four descriptions with "n/a" instead of returning null
            // or throwing.
            var unknown = MIDSinterface.GetProject(999, 1, 1);
            Assert.Equal("n/a", unknown.ProjectDescription);
            Assert.Equal("n/a", unknown.Customer);
            Assert.Equal("n/a", unknown.SubProjectDescription);
            Assert.Equal("n/a", unknown.StepDescription);

            // Step 0 is expected to report its failure as text in StepDescription rather than
            // throw.
            Assert.StartsWith("Exception", MIDSinterface.GetProject(42, 1, 0).StepDescription);

            // The INV variant is expected to return &amp; where GetProject returns a bare &.
            var inv = MIDSinterface.GetINVProject(7, 1, 1);
            Assert.Equal("Tools &amp; Gauges", inv.ProjectDescription);
            Assert.Equal("Inv | Customer", inv.Customer);
            Assert.Equal("Calibration &amp; check", inv.SubProjectDescription);
            Assert.Equal("Inspect", inv.StepDescription);
        }

        [Fact]
        public void GetTempReadsTheNewestRowOfTheSensor()
        {
            // Exact equality on doubles holds here because 22.25 and 45.5 are exact binary
            // fractions.
            Assert.Equal((22.25, 45.5), MIDSinterface.GetTemp());
        }

        [Fact]
        public void GetChamberReadsTheChamberUsedForTheStep()
        {
            var first = MIDSinterface.GetChamber(42, 1, 1);
            Assert.Equal(2, first.MIDS);
            Assert.Equal("Climate chamber A", first.Description);
            Assert.Equal(7, MIDSinterface.GetChamber(42, 1, 3).MIDS);
            Assert.Equal(0, MIDSinterface.GetChamber(42, 1, 9).MIDS);

            // Step 2 exists, since GetProject read it, but has no chamber, so both fields fall
            // back: MIDS 0 and "n/a".
            var none = MIDSinterface.GetChamber(42, 1, 2);
            Assert.Equal(0, none.MIDS);
            Assert.Equal("n/a", none.Description);
        }

        [Fact]
        public void GetPlannedChamberReadsThePlanning()
        {
            var planned = MIDSinterface.GetPlannedChamber(42, 1, 1);
            Assert.Equal(7, planned.MIDS);
            Assert.Equal("Climate chamber B", planned.Description);
            Assert.Equal(0, MIDSinterface.GetPlannedChamber(999, 1, 1).MIDS);

            var inv = MIDSinterface.GetPlannedINVChamber(7, 1, 2);
            Assert.Equal(9, inv.MIDS);
            Assert.Equal("Shock table", inv.Description);
            Assert.Equal(0, MIDSinterface.GetPlannedINVChamber(7, 1, 9).MIDS);
        }

        [Fact]
        public void GetChamberByNumberMatchesNummer()
        {
            var chamber = MIDSinterface.GetChamber(2);
            Assert.Equal(2, chamber.MIDS);
            Assert.Equal("Climate chamber A", chamber.Description);
            // Chamber number 4 has no match and still returns an object, with MIDS 0.
            Assert.Equal(0, MIDSinterface.GetChamber(4).MIDS);
        }

        [Fact]
        public void SubProjectListsFollowTheSubnumbers()
        {
            Assert.Equal(new List<string> { "Thermal &amp; cycling", "Humidity" }, MIDSinterface.GetSubProjectList(42));
            Assert.Equal(new List<string> { "Calibration &amp; check", "Repair" }, MIDSinterface.GetINVSubProjectList(7));
            // An unknown project gives an empty list, not null.
            Assert.Empty(MIDSinterface.GetSubProjectList(999));
        }

        [Fact]
        public void StepListsFollowVolgordeWithBreaksReplaced()
        {
            // Step 2, which GetProject returned with a tab, is expected here as "Soak - at 85 C";
            // entries follow Volgorde order.
            Assert.Equal(new List<string> { "Pre-check", "Soak - at 85 C", "Final -  - check" }, MIDSinterface.GetStepList(42, 1));
            Assert.Equal(new List<string> { "Inspect", "Zero - point" }, MIDSinterface.GetINVStepList(7, 1));
        }

        [Fact]
        public void SubProjectTableIDsComeFromSubprojecten()
        {
            Assert.Equal(101, MIDSinterface.SubProjectMIDSTableID(42, 1));
            Assert.Equal(100, MIDSinterface.SubProjectMIDSTableID(42, 2));
            Assert.Equal(201, MIDSinterface.SubINVProjectMIDSTableID(7, 2));
            // Project 7 is read by the INV calls, so the plain lookup finds nothing and returns 0.
            Assert.Equal(0, MIDSinterface.SubProjectMIDSTableID(7, 1));
        }

        [Fact]
        public void RowColorMapsTheStoredText()
        {
            Assert.Equal(Color.FromArgb(191, 226, 248), MIDSinterface.RowColor(2));
            Assert.Equal(Color.Pink, MIDSinterface.RowColor(7));
            Assert.Equal(Color.White, MIDSinterface.RowColor(9));
            // Chamber 4, which GetChamber does not find, is expected to get White like chamber 9.
            Assert.Equal(Color.White, MIDSinterface.RowColor(4));
        }
    }
}
