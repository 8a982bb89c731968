/*
 * Holds the tuning values for grass spawning, energy, word states and poem shape, with built-in
 * defaults. The path constructor reads an XML file with the shared serializer into a temporary
 * instance and copies each field into this one. Save writes the public properties back under the
 * same element names, so a saved file loads again.
 */
using System.IO;
using System.Xml.Serialization;
using Enjmin.Core;

namespace Poesysteme
{
    /// <summary>
    /// Root element name of the XML file read and written by this class.
    /// </summary>
    [XmlRoot("settings")]
    public class Settings
    {
        /// <summary>
        /// Built once and shared by every load and save, because building an XmlSerializer is
        /// costly.
        /// </summary>
        static XmlSerializer xmlSerializer = new XmlSerializer(typeof(Settings));

        #region Fields
        /// <summary>
        /// Defaults, kept whenever no file is loaded; XmlSerializer builds the temporary instance
        /// with the parameterless constructor, so elements missing from a file also keep these
        /// values.
        /// </summary>
        uint minimumTurnGrassSpawn = 1;
        double randomPourcentageGrassSpawn = .5;
        int syllableTurnCost = 1;
        int grassEnergy = 5;
        int loveEnergyCost = 30;
        int eatEnergy = 30;
        int happyToNeutralEnergy = 50;
        int neutralToHappyEnergy = 70;
        int neutralToAngryEnergy = 30;
        int angryToNeutralEnergy = 50;
        int maxEnergy = 100;
        double strengthVariance = .1;
        int desiredPhoemVerses = 12;
        int desiredSyllablesPerVerse = 8;
        int maxFittingWordTries = 3;

        #endregion

        #region Constructors

        /// <summary>
        /// Needed by XmlSerializer to create instances while deserializing; gives all defaults.
        /// </summary>
        public Settings()
        {
        }

        /// <summary>
        /// File.OpenRead throws when the path does not exist, and Deserialize throws
        /// InvalidOperationException on malformed XML; in both cases no instance is produced.
        /// </summary>
        public Settings(string filePath)
        {

            Settings loadedSettings;
            using (FileStream xmlFile = File.OpenRead(filePath))
            {
                loadedSettings = (Settings) xmlSerializer.Deserialize(xmlFile);
            }

            // A constructor cannot replace its own instance, so every field is copied from the
            // temporary one; a new field must be added here as well or loading will ignore it.
            this.minimumTurnGrassSpawn = loadedSettings.minimumTurnGrassSpawn;
            this.randomPourcentageGrassSpawn = loadedSettings.randomPourcentageGrassSpawn;
            this.syllableTurnCost = loadedSettings.syllableTurnCost;
            this.grassEnergy = loadedSettings.grassEnergy;
            this.loveEnergyCost = loadedSettings.loveEnergyCost;
            this.eatEnergy = loadedSettings.eatEnergy;
            this.happyToNeutralEnergy = loadedSettings.happyToNeutralEnergy;
            this.neutralToHappyEnergy = loadedSettings.neutralToHappyEnergy;
            this.neutralToAngryEnergy = loadedSettings.neutralToAngryEnergy;
            this.angryToNeutralEnergy = loadedSettings.angryToNeutralEnergy;
            this.maxEnergy = loadedSettings.maxEnergy;
            this.strengthVariance = loadedSettings.strengthVariance;
            this.desiredPhoemVerses = loadedSettings.desiredPhoemVerses;
            this.desiredSyllablesPerVerse = loadedSettings.desiredSyllablesPerVerse;
            this.maxFittingWordTries = loadedSettings.maxFittingWordTries;
        }

        #endregion

        /// <summary>
        /// File.Create overwrites any existing file at the path.
        /// </summary>
        public void Save(string filePath)
        {
            using (FileStream xmlFile = File.Create(filePath))
            {
                xmlSerializer.Serialize(xmlFile, this);
            }
        }

        #region Properties
        
        /// <summary>
        /// Each XmlElement name must match the element in the file; renaming one makes older files
        /// fall back to the default for that value.
        /// </summary>
        [XmlElement("minimumTurnGrassSpawn")]
        public uint MinimumTurnGrassSpawn
        {
            get { return minimumTurnGrassSpawn; }
            set { minimumTurnGrassSpawn = value; }
        }

        [XmlElement("randomPourcentageGrassSpawn")]
        public double RandomPourcentageGrassSpawn
        {
            get { return randomPourcentageGrassSpawn; }
            set { randomPourcentageGrassSpawn = value; }
        }

        [XmlElement("grassEnergy")]
        public int GrassEnergy
        {
            get { return grassEnergy; }
            set { grassEnergy = value; }
        }

        [XmlElement("loveEnergyCost")]
        public int LoveEnergyCost
        {
            get { return loveEnergyCost; }
            set { loveEnergyCost = value; }
        }

        [XmlElement("eatEnergy")]
        public int EatEnergy
        {
            get { return eatEnergy; }
            set { eatEnergy = value; }
        }

        [XmlElement("syllableTurnCost")]
        public int SyllableTurnCost
        {
            get { return syllableTurnCost; }
            set { syllableTurnCost = value; }
        }

        [XmlElement("happyToNeutralEnergy")]
        public int HappyToNeutralEnergy
        {
            get { return happyToNeutralEnergy; }
            set { happyToNeutralEnergy = value; }
        }

        [XmlElement("neutralToHappyEnergy")]
        public int NeutralToHappyEnergy
        {
            get { return neutralToHappyEnergy; }
            set { neutralToHappyEnergy = value; }
        }

        [XmlElement("neutralToAngryEnergy")]
        public int NeutralToAngryEnergy
        {
            get { return neutralToAngryEnergy; }
            set { neutralToAngryEnergy = value; }
        }

        [XmlElement("angryToNeutralEnergy")]
        public int AngryToNeutralEnergy
        {
            get { return angryToNeutralEnergy; }
            set { angryToNeutralEnergy = value; }
        }

        [XmlElement("maxEnergy")]
        public int MaxEnergy
        {
            get { return maxEnergy; }
            set { maxEnergy = value; }
        }

        [XmlElement("strengthVariance")]
        public double StrengthVariance
        {
            get { return strengthVariance; }
            set { strengthVariance = value; }
        }

        [XmlElement("desiredPhoemVerses")]
        public int DesiredPhoemVerses
        {
            get { return desiredPhoemVerses; }
            set { desiredPhoemVerses = value; }
        }

        [XmlElement("desiredSyllablesPerVerse")]
        public int DesiredSyllablesPerVerse
        {
            get { return desiredSyllablesPerVerse; }
            set { desiredSyllablesPerVerse = value; }
        }

        [XmlElement("maxFittingWordTries")]
        public int MaxFittingWordTries
        {
            get { return maxFittingWordTries; }
            set { maxFittingWordTries = value; }
        }

        #endregion
    }
}
