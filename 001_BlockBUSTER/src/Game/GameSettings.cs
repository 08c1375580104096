/*
 * Keeps the player's audio, vibration and inversion options and stores them as an XML file on an
 * XNA storage device. Settings is the plain record that XmlSerializer writes and reads, and
 * GameSettings wraps one instance of it behind properties. Save and Load are meant to be polled: a
 * first call opens the Guide storage device selector without waiting, and a later call finds it
 * completed, takes the device and does the file work. Both methods share the game-wide storage
 * device and its choosing status, and they record their own progress in the two status fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;


namespace BlockBUSTER.Game
{
    /// <summary>
    /// Every field is public so that XmlSerializer writes each one as an element and fills it back
    /// on read; the class relies on the default parameterless constructor for deserialization.
    /// </summary>
    public class Settings
    {
        public float volume;
        public float music;
        public bool vibrateoff;
        public bool invertedPaddle;
        public bool invertedCameraPitch;
        public bool invertedCameraYaw;
    }
    
    public class GameSettings
    {
       
        /// <summary>
        /// Save's progress; choosingdevice means a selector was opened by Save and its result has
        /// not been collected yet.
        /// </summary>
        public enum eScoresSaved { NotSaved, Saving, Saved , choosingdevice};
        /// <summary>
        /// Load's progress, with the same meaning for choosingdevice.
        /// </summary>
        public enum eXMLFileLoaded { NotLoaded, Loading, Loaded,  choosingdevice };
        public eXMLFileLoaded xmlloadedstatus;
        public eScoresSaved xmlsavedstatus;

        /// <summary>
        /// Replaced as a whole by SetGameSettings and by a successful read in Load, so the
        /// properties always act on whichever instance is current.
        /// </summary>
        Settings settings;
        /// <summary>
        /// Defaults are set before Load, so when Load returns early (no signed-in gamer, intro
        /// showing, selector still open) the properties still return usable values; Saved lets the
        /// first Save call start a fresh cycle.
        /// </summary>
        public GameSettings()
        {

            SetGameSettings();
            xmlloadedstatus = eXMLFileLoaded.NotLoaded;
            xmlsavedstatus = eScoresSaved.Saved;
            Load();
        }



        /// <summary>
        /// Builds a new Settings rather than editing the old one, so after a failed read Load
        /// writes out exactly these defaults.
        /// </summary>
        public void SetGameSettings()
        {
            settings = new Settings();
            Volume = 1.5f;
            Music = 0.5f;
            VibrateOff = false;
            InvertedPaddle = false;
            InvertedCameraPitch = false;
            InvertedCameraYaw = false;

        }

        string devfilename;
        /// <summary>
        /// Kept across calls so a later call can poll the selector opened by an earlier one; load
        /// and save each track their own.
        /// </summary>
        IAsyncResult loadresult;
        IAsyncResult saveresult;

        /// <summary>
        /// Call repeatedly until xmlsavedstatus reads Saved. Example: the first call with no device
        /// opens the selector and ends with choosingdevice; a later call sees IsCompleted, takes
        /// the device and writes the file in that same call.
        /// </summary>
        public void Save()
        {
            StorageContainer storageContainer = null;
            FileStream filestream = null;


            // A finished cycle is reset here, and the old selector result is dropped, so each new
            // save begins from NotSaved.
            if (xmlsavedstatus == eScoresSaved.Saved)
            {
                xmlsavedstatus = eScoresSaved.NotSaved;
                saveresult = null;
            }

            // no settings for anonymous gamers
            if (Gamer.SignedInGamers.Count <= 0)
            {
                return;
            }



            Program.myGame.InputManager.GetIndexForPlayerPadle(Program.myGame.InputManager._1stController);
            // A new selector opens only when the game-wide status is notchosen, so a selector
            // already opened by Load or Save is not opened a second time.
            if (Program.myGame.storagedevice == null && xmlsavedstatus != eScoresSaved.choosingdevice&& Program.myGame.StorageDeviceStatus==BlockBUSTERGame.eXMLStorageDevices.notchosen)
                
            {

                try
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.choosing;
                     // No callback is given; completion is found by checking IsCompleted on later
                     // calls.
                     saveresult = Guide.BeginShowStorageDeviceSelector(null, null);
                    xmlsavedstatus = eScoresSaved.choosingdevice;
                }
                catch
                {
                    // If the selector cannot be opened, both statuses return to their start so a
                    // later call can try again.
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                    xmlsavedstatus = eScoresSaved.NotSaved;
                    
                }
            }

            if (saveresult != null && xmlsavedstatus == eScoresSaved.choosingdevice && saveresult.IsCompleted)
            {
                Program.myGame.storagedevice = Guide.EndShowStorageDeviceSelector(saveresult);
                if (Program.myGame.storagedevice != null)
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.chosen;

                }
                else
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                }
                // Saving is only a passing stage: the device block below sets Saved or NotSaved,
                // and with no device the final branch sets NotSaved.
                xmlsavedstatus = eScoresSaved.Saving;
            }
            if (Program.myGame.storagedevice != null)
            {
                try
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.chosen;
                    storageContainer = Program.myGame.storagedevice.OpenContainer("BBusterGame");

                    // The file name carries the value of GetPlayer(1), giving each player a
                    // separate settings file.
                    devfilename = Path.Combine(storageContainer.Path, Path.Combine(storageContainer.Path, "GameSettings" + Program.myGame.GetPlayer(1) + ".xml"));
                    if (Program.myGame.storagedevice.IsConnected)
                    {
                        // Saved is set before the write; if creating or serializing throws, the
                        // catch below sets NotSaved again.
                        xmlsavedstatus = eScoresSaved.Saved;



                        filestream = File.Create(devfilename);
                        XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                        serializer.Serialize(filestream, settings);
                        filestream.Close();

                        storageContainer.Dispose();

                    }
                    else
                    {
                        storageContainer.Dispose();
                        Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                        Program.myGame.storagedevice = null;
                        xmlsavedstatus = eScoresSaved.NotSaved;

                    }
                }
                catch
                {
                    // Releases whatever was opened before the failure and clears the device so a
                    // later call starts over with a new selector.
                    if (filestream != null) filestream.Close();
                    if (storageContainer != null) storageContainer.Dispose();
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                    Program.myGame.storagedevice = null;
                    xmlsavedstatus = eScoresSaved.NotSaved;
                }

            }
            else if (xmlsavedstatus != eScoresSaved.choosingdevice)
            {
                // A selector still showing is left to finish on a later call.
                if (saveresult == null)
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                    xmlsavedstatus = eScoresSaved.NotSaved;
                }
                else
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                    xmlsavedstatus = eScoresSaved.NotSaved;
                }
            }


        }

        /// <summary>
        /// Polled like Save: it opens the selector, then on a later call reads the file into
        /// settings and pushes the audio levels to the sound system. Once Loaded, the next call
        /// starts again and, with the device kept, reads straight away.
        /// </summary>
        public void Load()
        {
            FileStream filestream = null;
            StorageContainer storageContainer = null;

           
            if (xmlloadedstatus == eXMLFileLoaded.Loaded)
            {
                xmlloadedstatus = eXMLFileLoaded.NotLoaded;
                loadresult = null;
            }

            // no settings for anonymous gamers
            if (Gamer.SignedInGamers.Count <= 0)
            {
                return;
            }

            // no loading when doing intro
            if (Program.myGame.bShowIntro)
            {
                return;
            }


            Program.myGame.InputManager.GetIndexForPlayerPadle(Program.myGame.InputManager._1stController);
            // The selector is not opened while the Guide is showing; a later call retries.
            if (!Guide.IsVisible && xmlloadedstatus != eXMLFileLoaded.choosingdevice && Program.myGame.StorageDeviceStatus==BlockBUSTERGame.eXMLStorageDevices.notchosen)
            {

                try
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.choosing;
                    loadresult = Guide.BeginShowStorageDeviceSelector(null, null);
                    xmlloadedstatus = eXMLFileLoaded.choosingdevice;
                }
                catch
                {
                    Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                    xmlloadedstatus = eXMLFileLoaded.NotLoaded;
                }

            }

            if (loadresult != null || Program.myGame.storagedevice != null)
            {
                // When the status is choosingdevice, loadresult was set with it, so IsCompleted is
                // read on a real result.
                if (xmlloadedstatus == eXMLFileLoaded.choosingdevice && loadresult.IsCompleted)
                {
                    try
                    {
                        Program.myGame.storagedevice = Guide.EndShowStorageDeviceSelector(loadresult);

                    }
                    catch
                    {
                        // Even after this failure the status is set to Loading below; with no
                        // device the file block is skipped and the next call opens a new selector.
                        Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                        xmlloadedstatus = eXMLFileLoaded.NotLoaded;

                    }

                    if (Program.myGame.storagedevice != null)
                    {
                        Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.chosen;

                    }
                    else
                    {
                        Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                    }
                    xmlloadedstatus = eXMLFileLoaded.Loading;
                }



                if (Program.myGame.storagedevice != null)
                {
                    try
                    {
                        Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.chosen;
                        storageContainer = Program.myGame.storagedevice.OpenContainer("BBusterGame");

                        devfilename = Path.Combine(storageContainer.Path, "GameSettings" + Program.myGame.GetPlayer(1) + ".xml");
                        if (Program.myGame.storagedevice.IsConnected)
                        {
                            // Loaded is set before the read; any exception in the file work lands
                            // in the outer catch, which sets NotLoaded.
                            xmlloadedstatus = eXMLFileLoaded.Loaded;

                            // create a blank file first
                            if (!File.Exists(devfilename))
                            {

                                // Writes the current in-memory settings, the constructor defaults
                                // on a first run, so the read below always finds a file.
                                filestream = File.Create(devfilename);
                                XmlSerializer serializer = new XmlSerializer(typeof(Settings));

                                serializer.Serialize(filestream, settings);
                                filestream.Close();
                            }

                            filestream = File.OpenRead(devfilename);
                            XmlSerializer deserializer = new XmlSerializer(typeof(Settings));
                            try
                            {
                                settings = (Settings)deserializer.Deserialize(filestream);

                            }
                            catch
                            {

                                filestream.Close();
                                File.Delete(devfilename);
                                filestream = File.Create(devfilename);

                                SetGameSettings();
                                XmlSerializer serializer = new XmlSerializer(typeof(Settings));

                                serializer.Serialize(filestream, settings);
                                filestream.Close();
                            }
                            // The catch may already have closed this stream; closing a FileStream
                            // twice is allowed.
                            filestream.Close();

                            storageContainer.Dispose();
                            // The sound system gets the volumes only after a successful read or a
                            // reset to defaults.
                            Sounds.Sound.MusicVolume = Music;
                            Sounds.Sound.AffectsVolume = Volume;

                        }
                        else
                        {
                            storageContainer.Dispose();
                            Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                            Program.myGame.storagedevice = null;
                            xmlloadedstatus = eXMLFileLoaded.NotLoaded;

                        }

                    }
                    catch
                    {
                        // Closes the stream and container if they were opened and resets both
                        // statuses so a later call can retry.
                        if (filestream != null) filestream.Close();
                        if (storageContainer != null) storageContainer.Dispose();
                        Program.myGame.StorageDeviceStatus = BlockBUSTERGame.eXMLStorageDevices.notchosen;
                        Program.myGame.storagedevice = null;
                        xmlloadedstatus = eXMLFileLoaded.NotLoaded;

                    }
                }

            }

        }

        /// <summary>
        /// Each property reads or writes a field of the current settings instance; the change
        /// reaches the file only on the next successful Save.
        /// </summary>
        public float Volume
        {
            get { return settings.volume; }
            set { settings.volume = value; }
        }
        public float Music
        {
              get { return settings.music; }
              set { settings.music = value; }
        }

        public bool InvertedPaddle
        {
            get { return settings.invertedPaddle; }
            set { settings.invertedPaddle = value; }
        }

        public bool InvertedCameraPitch
        {
            get { return settings.invertedCameraPitch; }
            set { settings.invertedCameraPitch = value; }
        }

        public bool InvertedCameraYaw
        {
            get { return settings.invertedCameraYaw; }
            set { settings.invertedCameraYaw = value; }
        }

        public bool VibrateOff
        {
            
            get { return settings.vibrateoff; } 
            set { settings.vibrateoff = value; }
        }
 
    }

     

}
