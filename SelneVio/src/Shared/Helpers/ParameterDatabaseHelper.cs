/*
 * Groups the parameter database's parameters into display sections for the vessel or for one
 * driveline. The index picks a tag set, sorted alphabetically. Each tag becomes one ParameterData,
 * whose parameters are filtered by both the index name and the tag and sorted by friendly name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Models;
using SelneVio.Shared.Parameters;

namespace SelneVio.Shared.Helpers
{
    public static class ParameterDatabaseHelper
    {
        public enum ParameterIndex
        {
            Vessel,
            Port,
            Starboard,
        }

        //
        // Fetches a parameter list for the relevant index and SectionName
        //
        public static List<ParameterData> FetchParametersFor(ParameterIndex index)
        {
            ParametersDatabase parametersDatabase = Singleton<ParametersDatabase>.Instance;

            List<ParameterData> listOfParameterData = new List<ParameterData>();

            
            List<String> listOfSectionName;

            switch (index)
            {
                case ParameterIndex.Port:

                    // Port, Starboard and Vessel each draw on their own tag set; sorting makes the
                    // section order alphabetical.
                    listOfSectionName = parametersDatabase.TagsForPort.OrderBy(x => x).ToList();
                    break;
                case ParameterIndex.Starboard:

                    listOfSectionName = parametersDatabase.TagsForStarboard.OrderBy(x => x).ToList();
                    break;
                case ParameterIndex.Vessel:

                    listOfSectionName = parametersDatabase.TagsForVessel.OrderBy(x => x).ToList();
                    break;

                default:
                    // Thrown for any value outside the three enum members, for example a cast
                    // integer.
                    throw new ArgumentOutOfRangeException();
            }

            foreach (String sectionName in listOfSectionName)
            {
                ParameterData parameterData = new ParameterData();
                parameterData.SectionName = sectionName;

                // index.ToString() gives "Vessel", "Port" or "Starboard", and this name is passed
                // as a filter tag with the section name. A section with no matches still yields an
                // entry with an empty list.
                List<Parameter> listOfParameter = parametersDatabase.FilteredParameterList(new string[] { index.ToString(), sectionName }).OrderBy(x => x.FriendlyName).ToList();
                parameterData.Parameters = listOfParameter;
                
                listOfParameterData.Add(parameterData);
            }

            return listOfParameterData;
        }
    }

}
