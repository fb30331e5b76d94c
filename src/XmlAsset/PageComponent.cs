/*
 * Defines classes that XmlSerializer fills from page XML. Asset holds name, position, rotation,
 * scale and a list of events, and FileAsset adds File entries, each with a file name as its text
 * and a state in its on attribute. GetFile looks up a file name by state, and GetFiles gives the
 * distinct names.
 */
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XmlAsset
{
    public abstract class Asset
    {
        [XmlElement("Name")]
        public String name { get; set; }

        [XmlElement("Rotation")]
        public float rotation { get; set; }

        [XmlElement("X")]
        public float x { get; set; }

        [XmlElement("Y")]
        public float y { get; set; }

        /// <summary>
        /// Scale starts at 1, so an asset with no ScaleX or ScaleY element keeps its natural size.
        /// </summary>
        private float _scaleX = 1.0f;

        [XmlElement("ScaleX")]
        public float scaleX { 
            get
            {
                return _scaleX;
            }
            set
            {
                _scaleX = value;
            } 
        }

        private float _scaleY = 1.0f;

        [XmlElement("ScaleY")]
        public float scaleY {
            get
            {
                return _scaleY;
            }
            set
            {
                _scaleY = value;
            }
        }

        //--- EVENT HANDLE
        [XmlElement("Event")]
        public List<Event> events { get; set; }
    }

    public class Event
    {
        [XmlAttribute("on")]
        public String on { get; set; }

        [XmlAttribute("action")]
        public String action { get; set; }

        [XmlAttribute("data")]
        public String data { get; set; }

        /// <summary>
        /// Value an Event's on attribute holds for a click.
        /// </summary>
        public static readonly string kOnClick = "click";
    }

    public class File
    {
        public const string kDefault = "default";
        public const string kOver = "over";
        public const string kDown = "down";
        public const string kDisabled = "disabled";

        [XmlText]
        public String name { get; set; }

        /// <summary>
        /// A File element with no on attribute counts as the default state.
        /// </summary>
        String state_ = kDefault;
        [XmlAttribute("on")]
        public String state
        {
            get
            {
                return state_;
            }
            set
            {
                state_ = value;
            }
        }
    }

    public abstract class FileAsset : Asset
    {
        File[] files_ = null;
        HashSet<string> fileSet_ = null;

        [XmlElement("File")]
        public File[] files
        {
            get
            {
                return files_;
            }
            set
            {
                files_ = value;

                // The set is rebuilt on each assignment, so duplicate names collapse to one entry;
                // before any assignment GetFiles returns null.
                fileSet_ = new HashSet<string>();
                foreach (File f in files)
                {
                    fileSet_.Add(f.name);
                }
            }
        }

        /// <summary>
        /// Returns the name of the first File whose state matches exactly, or an empty string when
        /// none does.
        /// </summary>
        public String GetFile(string state = "default")
        {
            foreach (File f in files)
            {
                if (f.state == state)
                {
                    return f.name;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Hands out the stored set itself, so changes made by a caller show up in later calls.
        /// </summary>
        public HashSet<string> GetFiles()
        {
            return fileSet_;
        }
    }
}
