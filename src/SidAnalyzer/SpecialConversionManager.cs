using System.Collections.Generic;
using Obtanix.SidParameterMapper;
using Obtanix.SettingsConversion;
using Obtanix.Sid;

namespace Obtanix.SidAnalyzer
{
    /// <summary>
    /// Handles conversion of special settings - presently those settings that do not have a deterministic version in the new SID.
    /// </summary>
    class SpecialConversionManager
    {
        private ConverterData _converterData;
        private List<ISidDifference> _differences;
        private SettingsConversionMap _mapDocument;
        private ISettingsAccess2 _settingsAccess;
        private IUserMessages _userMessages;

        /// <summary>
        /// Only stores references; no conversion work happens in the constructor.
        /// </summary>
        public SpecialConversionManager(ConverterData converterData, List<ISidDifference> differences, SettingsConversionMap mapDocument, ISettingsAccess2 settingsAccess, IUserMessages userMessages)
        {
            _converterData = converterData;
            _differences = differences;
            _mapDocument = mapDocument;
            _settingsAccess = settingsAccess;
            _userMessages = userMessages;
        }

        public void Process()
        {
        }

    }//class SpecialConversionManager
} //Obtanix.SidAnalyzer
