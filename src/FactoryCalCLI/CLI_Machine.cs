/*
 * Holds per-monitor calibration presets in a form XmlSerializer can read and write. XML_DataStore
 * is the root, each XML_Monitor carries a Preset list, and each XML_CalibrationSet keeps one
 * preset's white, gamut, tone curve, matrix, ramp, display-control and profile data. Many values
 * have two properties: an XmlIgnore one in the working type, and an XML-shaped twin that converts
 * on every read or write. The setter shared by such a pair raises PropertyChanged for both names.
 * Updates flow through chained CopyFrom calls from store to monitor to preset, merging first by
 * MonitorID and then by list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal;
using Cal.CalIO;
using CalAppPlatform;
using LansaVex;
using Cal.CalCore;
using Cal.CalStorage;
using System.Threading;
using System.ComponentModel;

namespace FactoryCalCLI
{
    // Platform helper classes used to pass data between classes. Similar in form and content to the XML profile database
    [System.Xml.Serialization.XmlRoot("CalibrationDataStore")]
    public class XML_DataStore
    {
        /// <summary>
        /// Starts with an empty list so CopyFrom can search it and append to it without a null
        /// check.
        /// </summary>
        public XML_DataStore()
        {
            this.Monitors = new List<XML_Monitor>();
        }

        public ulong Stamp { get; set; }

        [System.Xml.Serialization.XmlElement("Monitor")]
        public List<XML_Monitor> Monitors { get; set; }

        /// <summary>
        /// Merges rather than replaces. Monitors found only here are kept, and a matching MonitorID
        /// is copied field by field into the existing object. An unmatched incoming monitor is
        /// added as that same object, not a copy, so later edits to data's monitor show up here
        /// too. If data holds two monitors with one new MonitorID, the first is appended and the
        /// second then matches it, so the second's values are copied into data's own first object.
        /// </summary>
        public void CopyFrom( XML_DataStore data )
        {
            this.Stamp = data.Stamp;
            foreach ( XML_Monitor mon in data.Monitors )
            {
                // MonitorID is the only match key; Name, MonitorSerial and UniqueIdentifier play
                // no part, and with duplicate local IDs only the first is updated.
                XML_Monitor currentMon = this.Monitors.FirstOrDefault( currentMons => currentMons.MonitorID == mon.MonitorID );
                if ( currentMon == null )
                {
                    // We don't have a reference for this so just append the object
                    this.Monitors.Add( mon );
                }
                else
                {
                    // We have a local reference so copy the data into it
                    currentMon.CopyFrom( mon );
                }
            }
        }
    }
    /// <summary>
    /// One monitor's record: scalar facts are written as XML attributes and its presets as repeated
    /// Preset elements in list order.
    /// </summary>
    public class XML_Monitor
    {
        public XML_Monitor()
        {
            this.CalibrationPresets = new List<XML_CalibrationSet>();
        }

        // Attribute data
        [System.Xml.Serialization.XmlAttribute]
        public String Name { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public String UniqueIdentifier { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int MonitorID { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public String MonitorSerial { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool IsBuiltIn { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public uint BacklightMinutes { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int SelectedProfileID { get; set; }

        // Elements
        [System.Xml.Serialization.XmlElement("Preset")]
        public List<XML_CalibrationSet> CalibrationPresets { get; set; }

        /// <summary>
        /// Overwrites the scalar fields, then sizes the preset list to the incoming count and
        /// copies preset i into preset i, so presets pair by position, not by ProfileID or Name.
        /// With three local presets and two incoming, the last is removed and presets 0 and 1 are
        /// overwritten. Existing preset objects are reused, so their PropertyChanged subscribers
        /// stay attached.
        /// </summary>
        public void CopyFrom( XML_Monitor updatedMonitor )
        {
            Name = updatedMonitor.Name;
            UniqueIdentifier = updatedMonitor.UniqueIdentifier;
            MonitorID = updatedMonitor.MonitorID;
            MonitorSerial = updatedMonitor.MonitorSerial;
            IsBuiltIn = updatedMonitor.IsBuiltIn;
            BacklightMinutes = updatedMonitor.BacklightMinutes;
            SelectedProfileID = updatedMonitor.SelectedProfileID;

            // Trims from the end so surviving entries keep their indices; added entries start as
            // constructor defaults before being overwritten below.
            while ( CalibrationPresets.Count > updatedMonitor.CalibrationPresets.Count )
                CalibrationPresets.RemoveAt( CalibrationPresets.Count - 1 );
            while ( CalibrationPresets.Count < updatedMonitor.CalibrationPresets.Count )
                CalibrationPresets.Add( new XML_CalibrationSet() );

            for ( int i = 0; i < this.CalibrationPresets.Count; i++ )
            {
                CalibrationPresets[i].CopyFrom( updatedMonitor.CalibrationPresets[i] );
            }
        }
    }

    /// <summary>
    /// One preset, both as XML data and as an ICalibrationTargetSet. Value and string setters raise
    /// PropertyChanged only when the value differs. Object setters compare by reference, so
    /// assigning an equal but separate object still raises, while changing an object in place does
    /// not.
    /// </summary>
    public class XML_CalibrationSet : ICalibrationTargetSet, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gives every object member a usable default: identity matrix, linear ramp, empty control
        /// dictionary, D65 white and Rec709 gamut. Events raised here reach nobody, since no
        /// handler can be subscribed yet.
        /// </summary>
        public XML_CalibrationSet()
        {
            this.Matrix_XML = new CMS_Matrix();
            this.PostRamp_XML = new GammaRamp();
            this.DDC_Controls = new Dictionary<int, int>();
            this.White = new WhiteTarget() { WhitePoint = WhitePointTargets.D65_6504k };
            this.GamutTarget = GamutPrimarySet.Rec709_sRGB;
        }

        private bool _IsCalibrated;
        [System.Xml.Serialization.XmlAttribute]
        public bool IsCalibrated
        {
            get { return _IsCalibrated; }
            set { if ( value != _IsCalibrated ) { _IsCalibrated = value; OnPropertyChanged( "IsCalibrated" ); } }
        }

        private String _Name;
        [System.Xml.Serialization.XmlAttribute]
        public String Name
        {
            get { return _Name; }
            set { if ( value != _Name ) { _Name = value; OnPropertyChanged( "Name" ); } }
        }

        private int _ProfileID;
        [System.Xml.Serialization.XmlAttribute]
        public int ProfileID
        {
            get { return _ProfileID; }
            set { if ( value != _ProfileID ) { _ProfileID = value; OnPropertyChanged( "ProfileID" ); } }
        }

        private DateTime _CalibrationDate;
        [System.Xml.Serialization.XmlAttribute]
        public DateTime CalibrationDate
        {
            get { return _CalibrationDate; }
            set { if ( value != _CalibrationDate ) { _CalibrationDate = value; OnPropertyChanged( "CalibrationDate" ); } }
        }

        private uint _BacklightCalibrationTime;
        [System.Xml.Serialization.XmlAttribute]
        public uint BacklightCalibrationTime
        {
            get { return _BacklightCalibrationTime; }
            set { if ( value != _BacklightCalibrationTime ) { _BacklightCalibrationTime = value; OnPropertyChanged( "BacklightCalibrationTime" ); } }
        }

        private bool _UseNativeGamut;
        [System.Xml.Serialization.XmlAttribute]
        public bool UseNativeGamut
        {
            get { return _UseNativeGamut; }
            set { if ( value != _UseNativeGamut ) { _UseNativeGamut = value; OnPropertyChanged( "UseNativeGamut" ); } }
        }

        /// <summary>
        /// The interface setter wraps the incoming white in a new WhiteTarget, so the caller's
        /// object is never stored and the change event always fires; the getter returns the stored
        /// object itself.
        /// </summary>
        IWhiteTarget ICalibrationTargetSet.White
        {
            get { return this.White; }
            set { this.White = new WhiteTarget( value ); }
        }

        private WhiteTarget _White;
        [System.Xml.Serialization.XmlElement]
        public WhiteTarget White
        {
            get { return _White; }
            // Reference comparison: editing White.x or White.WhitePoint in place raises events
            // only on the WhiteTarget, not on this set.
            set { if ( !Object.ReferenceEquals( value, _White ) ) { _White = value; OnPropertyChanged( "White" ); } }
        }

        private GamutPrimarySet _GamutTarget;
        /// <summary>
        /// Not stored. Each serializer read converts GamutTarget with GetXML, and each write
        /// rebuilds a gamut set through the GamutTarget setter, so both names stay in step.
        /// </summary>
        [System.Xml.Serialization.XmlElement( "GamutTarget" )]
        public GamutPrimarySet_XML GamutTarget_XML
        {
            get { return GamutTarget.GetXML(); }
            set { GamutTarget = GamutPrimarySet.GetResoteredGamutSet( value ); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public GamutPrimarySet GamutTarget
        {
            get { return _GamutTarget; }
            set { if ( !Object.ReferenceEquals( value, _GamutTarget ) ) { _GamutTarget = value; OnPropertyChanged( "GamutTarget" ); OnPropertyChanged( "GamutTarget_XML" ); } }
        }

        private GammaFormulas _EOTF;
        [System.Xml.Serialization.XmlAttribute]
        public GammaFormulas EOTF
        {
            get { return _EOTF; }
            set { if ( value != _EOTF ) { _EOTF = value; OnPropertyChanged( "EOTF" ); } }
        }

        private double _Gamma;
        [System.Xml.Serialization.XmlAttribute]
        public Double Gamma
        {
            get { return _Gamma; }
            set { if ( value != _Gamma ) { _Gamma = value; OnPropertyChanged( "Gamma" ); } }
        }

        private double _TargetNits;
        [System.Xml.Serialization.XmlAttribute]
        public Double TargetNits
        {
            get { return _TargetNits; }
            set { if ( value != _TargetNits ) { _TargetNits = value; OnPropertyChanged( "TargetNits" ); } }
        }

        private CalibrationIntent _Intent;
        [System.Xml.Serialization.XmlAttribute]
        public CalibrationIntent Intent
        {
            get { return _Intent; }
            set { if ( value != _Intent ) { _Intent = value; OnPropertyChanged( "Intent" ); } }
        }

        [System.Xml.Serialization.XmlElement( "Matrix" )]
        public CMS_Matrix Matrix_XML
        {
            get { return _Matrix_XML; }
            set { if ( !Object.ReferenceEquals( value, _Matrix_XML ) ) { _Matrix_XML = value; OnPropertyChanged( "Matrix" ); OnPropertyChanged( "Matrix_XML" ); } }
        }

        /// <summary>
        /// Built anew from the stored 3×3 array on each read, so changing the returned MatrixCMS
        /// leaves the preset unchanged; assign it back through the setter to store it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public MatrixCMS Matrix
        {
            get
            {
                // If Matrix_XML is null, the getter itself stores an identity CMS_Matrix, raising
                // change events, before returning a default MatrixCMS.
                if ( this.Matrix_XML != null )
                {
                    return new MatrixCMS( this.Matrix_XML.GetMatrix() );
                }
                this.Matrix_XML = new CMS_Matrix();
                return new MatrixCMS();
            }
            set
            {
                // A null value stores identity. Otherwise value.Matrix is read as a 3×3 array, and
                // anything smaller throws in the CMS_Matrix constructor.
                if ( value != null )
                    this.Matrix_XML = new CMS_Matrix( value.Matrix );
                else
                    this.Matrix_XML = new CMS_Matrix();
            }
        }
        private CMS_Matrix _Matrix_XML;

        [System.Xml.Serialization.XmlElement( "PostRamp" )]
        public GammaRamp PostRamp_XML
        {
            get { return _PostRamp_XML; }
            set { if ( !Object.ReferenceEquals( value, _PostRamp_XML ) ) { _PostRamp_XML = value; OnPropertyChanged( "PostRamp_XML" ); OnPropertyChanged( "PostRamp" ); } }
        }
        private GammaRamp _PostRamp_XML;

        /// <summary>
        /// GetRamp copies exactly 256 entries per channel into a new RAMP, so edits to the result
        /// don't reach the preset. The setter stores cloned arrays in a new object, so it always
        /// raises change events.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public RAMP PostRamp
        {
            get { return PostRamp_XML.GetRamp(); }
            set
            {
                this.PostRamp_XML = new GammaRamp( value );
            }
        }

        /// <summary>
        /// Rebuilt as string key/value nodes from DDC_Controls on every read. The setter parses
        /// each node and skips any whose key or value isn't an int, or whose key was already seen;
        /// it then replaces the whole dictionary. For nodes (16,50), (16,70) and (x,1) the result
        /// is {16: 50}; a null array gives an empty dictionary.
        /// </summary>
        [System.Xml.Serialization.XmlArray( "DDC_Controls" )]
        [System.Xml.Serialization.XmlArrayItem( "DDC_Control" )]
        public XmlKeyValueNode[] DDC_ControlStore_XML
        {
            get
            {
                if(DDC_Controls != null)
                    return DDC_Controls.Select( pair => new XmlKeyValueNode( pair.Key.ToString(), pair.Value.ToString() ) ).ToArray();
                return new XmlKeyValueNode[ 0 ];
            }
            set
            {
                Dictionary<int, int> ddcControls = new Dictionary<int, int>();
                if ( value != null )
                {
                    foreach ( XmlKeyValueNode kV in value )
                    {
                        try
                        {
                            int key = int.Parse( kV.Key );
                            int val = int.Parse( kV.Value );

                            // Dictionary.Add throws on a repeated key and the catch turns that
                            // into a skip, so the first occurrence wins.
                            ddcControls.Add( key, val );
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                this.DDC_Controls = ddcControls;
            }
        }

        private Dictionary<int, int> _DDC_Controls;
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<int, int> DDC_Controls
        {
            get { return _DDC_Controls; }
            // The setter is private, so outside code changes controls only by editing this
            // dictionary in place, which raises no PropertyChanged.
            private set { if ( !Object.ReferenceEquals( value, _DDC_Controls ) ) { _DDC_Controls = value; OnPropertyChanged( "DDC_Controls" ); OnPropertyChanged( "DDC_ControlStore_XML" ); } }
        }

        [System.Xml.Serialization.XmlElement( "ICC_Data" )]
        public String ICC_Data_String
        {
            // Serialized as Base64 text, with null data written as an empty string. Text that
            // isn't valid Base64, or null, is caught and leaves ICC_Data as it was.
            get { if ( ICC_Data != null ) { return Convert.ToBase64String( ICC_Data ); } return String.Empty; }
            set { try { byte[] data = Convert.FromBase64String( value ); ICC_Data = data; } catch { return; } }
        }

        private byte[] _ICC_Data;
        [System.Xml.Serialization.XmlIgnore]
        public byte[] ICC_Data
        {
            get { return _ICC_Data; }
            set { if ( !Object.ReferenceEquals( value, _ICC_Data ) ) { _ICC_Data = value; OnPropertyChanged( "ICC_Data" ); OnPropertyChanged( "ICC_Data_String" ); } }
        }

        // Non Serializable Stuff

        public void SetOptions( IOptions options )
        {
            // set up the calibration parameters
            options.GamutCoordinates.White.WhitePointType = this.White.WhitePoint;

            // Only a custom white passes explicit x and y; for a named white only WhitePointType
            // is set.
            if ( this.White.WhitePoint == WhitePointTargets.Custom )
            {
                options.GamutCoordinates.White.x = this.White.x;
                options.GamutCoordinates.White.y = this.White.y;
            }

            // With UseNativeGamut the primaries are not touched, so whatever options already held
            // stays in place.
            if ( !this.UseNativeGamut )
            {
                options.GamutCoordinates.Primaries = this.GamutTarget;
            }

            options.GammaFormula = this.EOTF;

            // Gamma is copied whatever EOTF was chosen, and range and bit depth are fixed at
            // full-range 8-bit for every preset.
            options.Gamma = this.Gamma;
            options.IsVideoLevels = false;
            options.Is8Bit = true;
        }

        /// <summary>
        /// Fills white point, gamut and EOTF for a named intent, and sets Gamma only for the
        /// power-law cases, so other intents keep the previous Gamma; TargetNits and UseNativeGamut
        /// are untouched. White changes in place, so no White event fires here, and any set that
        /// shares this WhiteTarget after CopyFrom changes too. An undefined intent throws before
        /// anything is assigned, so Intent is also left as it was.
        /// </summary>
        public void SetTargetByIntent( CalibrationIntent intent )
        {
            switch ( intent )
            {
                case CalibrationIntent.OfficeUse:
                    White.WhitePoint = WhitePointTargets.D65_6504k;
                    GamutTarget = GamutPrimarySet.Rec709_sRGB;
                    EOTF = GammaFormulas.BT709;
                    break;
                case CalibrationIntent.PhotoEditing:
                    White.WhitePoint = WhitePointTargets.D65_6504k;
                    GamutTarget = GamutPrimarySet.Adobe;
                    EOTF = GammaFormulas.Gamma;
                    Gamma = 2.19921875; // AdobeRGB Gamma
                    break;
                case CalibrationIntent.VideoEditing:
                    White.WhitePoint = WhitePointTargets.D65_6504k;
                    GamutTarget = GamutPrimarySet.Rec709_sRGB;
                    EOTF = GammaFormulas.Rec709;
                    break;
                case CalibrationIntent.DCI:
                    White.WhitePoint = WhitePointTargets.DCI_Cinema;
                    GamutTarget = GamutPrimarySet.DCI_P3;
                    EOTF = GammaFormulas.Gamma;
                    Gamma = 2.6;
                    break;
                case CalibrationIntent.PrePress:
                    White.WhitePoint = WhitePointTargets.D50_5003k;
                    GamutTarget = GamutPrimarySet.Rec709_sRGB;
                    EOTF = GammaFormulas.Gamma;
                    Gamma = 2.2;
                    break;
                case CalibrationIntent.Movies:
                    White.WhitePoint = WhitePointTargets.D65_6504k;
                    GamutTarget = GamutPrimarySet.Rec709_sRGB;
                    EOTF = GammaFormulas.Rec709;
                    break;
                case CalibrationIntent.Games:
                    White.WhitePoint = WhitePointTargets.D65_6504k;
                    GamutTarget = GamutPrimarySet.Rec709_sRGB;
                    EOTF = GammaFormulas.BT709;
                    break;
                default:
                    throw new ArgumentOutOfRangeException( "intent", intent.ToString() + " not defined for targets." );
            }
            Intent = intent;
        }

        /// <summary>
        /// Copies only the target side, plus name and backlight time; IsCalibrated, ProfileID,
        /// date, matrix, ramp, controls and profile bytes are kept. White goes into a new
        /// WhiteTarget, and the gamut is rebuilt from its XML form, the same path deserialization
        /// uses.
        /// </summary>
        public void CopyTargetsFrom( ICalibrationTargetSet targetSet )
        {
            this.UseNativeGamut = targetSet.UseNativeGamut;
            this.White = new WhiteTarget( targetSet.White );
            this.GamutTarget = GamutPrimarySet.GetResoteredGamutSet( targetSet.GamutTarget.GetXML() );
            this.EOTF = targetSet.EOTF;
            this.Gamma = targetSet.Gamma;
            this.TargetNits = targetSet.TargetNits;
            this.Intent = targetSet.Intent;
            this.BacklightCalibrationTime = targetSet.BacklightCalibrationTime;
            this.Name = targetSet.Name;
        }

        public void SetBacklightTime( uint backlightTime )
        {
            this.BacklightCalibrationTime = backlightTime;
        }

        /// <summary>
        /// Copies every serialized field. White, GamutTarget, Matrix_XML, PostRamp_XML,
        /// DDC_Controls and ICC_Data are assigned by reference, so afterwards both sets share those
        /// objects. An in-place change through one, such as SetTargetByIntent or editing
        /// DDC_Controls, is then seen by the other.
        /// </summary>
        public void CopyFrom( XML_CalibrationSet updatedProfile )
        {
            IsCalibrated = updatedProfile.IsCalibrated;
            Name = updatedProfile.Name;
            ProfileID = updatedProfile.ProfileID;
            CalibrationDate = updatedProfile.CalibrationDate;
            BacklightCalibrationTime = updatedProfile.BacklightCalibrationTime;

            UseNativeGamut = updatedProfile.UseNativeGamut;
            White = updatedProfile.White;
            GamutTarget = updatedProfile.GamutTarget;

            EOTF = updatedProfile.EOTF;
            Gamma = updatedProfile.Gamma;
            TargetNits = updatedProfile.TargetNits;
            Intent = updatedProfile.Intent;

            Matrix_XML = updatedProfile.Matrix_XML;
            PostRamp_XML = updatedProfile.PostRamp_XML;
            DDC_Controls = updatedProfile.DDC_Controls;
            ICC_Data = updatedProfile.ICC_Data;
        }

        /// <summary>
        /// Checks for subscribers first, because invoking a null delegate would throw.
        /// </summary>
        protected void OnPropertyChanged( String propertyName )
        {
            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
    public class ChromaticityTarget : IChromaticityTarget, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private double _x;
        [System.Xml.Serialization.XmlAttribute]
        public double x
        {
            get { return _x; }
            set { if ( value != _x ) { _x = value; OnPropertyChanged( "x" ); } }
        }

        private double _y;
        [System.Xml.Serialization.XmlAttribute]
        public double y
        {
            get { return _y; }
            set { if ( value != _y ) { _y = value; OnPropertyChanged( "y" ); } }
        }

        protected void OnPropertyChanged( String propertyName )
        {
            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
    public class GammaRamp : IRamp
    {
        /// <summary>
        /// Fixes the length of the linear default and of GetRamp. GetRamp copies exactly this many
        /// entries, so a stored channel shorter than 256 makes Array.Copy throw, and longer
        /// channels are cut off.
        /// </summary>
        const int rampSize = 256;

        /// <summary>
        /// This will create a linear ramp for each channel
        /// </summary>
        public GammaRamp()
        {
            Red = new ushort[ rampSize ];
            Green = new ushort[ rampSize ];
            Blue = new ushort[ rampSize ];

            double maxValue = ushort.MaxValue;
            for ( int i = 0; i < rampSize; i++ )
            {
                // Each entry is Math.Round(65535 * i / 256). For i = 0 that gives 0; i = 128 gives
                // 32767.5, rounded to even as 32768; i = 255 gives 65279, so the top entry stays
                // below 65535.
                Red[ i ] = ( ushort )Math.Round( maxValue * i / rampSize );
                Green[ i ] = ( ushort )Math.Round( maxValue * i / rampSize );
                Blue[ i ] = ( ushort )Math.Round( maxValue * i / rampSize );
            }
        }

        /// <summary>
        /// Copies the red, green and blue ramps of the source
        /// </summary>
        /// <param name="source"></param>
        public GammaRamp( IRamp source )
        {
            // Clone gives this ramp its own arrays, so later changes to the source's channels
            // don't reach it; a null channel on the source throws.
            Red = source.Red.Clone() as ushort[];
            Green = source.Green.Clone() as ushort[];
            Blue = source.Blue.Clone() as ushort[];
        }

        [System.Xml.Serialization.XmlArray]
        [System.Xml.Serialization.XmlArrayItem( "r" )]
        public ushort[] Red { get; set; }

        [System.Xml.Serialization.XmlArray]
        [System.Xml.Serialization.XmlArrayItem( "g" )]
        public ushort[] Green { get; set; }

        [System.Xml.Serialization.XmlArray]
        [System.Xml.Serialization.XmlArrayItem( "b" )]
        public ushort[] Blue { get; set; }

        /// <summary>
        /// Concatenates red, then green, then blue, at two bytes per entry in the machine's byte
        /// order from BitConverter. A default ramp yields 3 × 256 × 2 = 1536 bytes, and the length
        /// follows the actual array sizes.
        /// </summary>
        public byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange( ArrayToBytes( this.Red ) );
            bytes.AddRange( ArrayToBytes( this.Green ) );
            bytes.AddRange( ArrayToBytes( this.Blue ) );

            return bytes.ToArray();
        }

        public RAMP GetRamp()
        {
            RAMP ret = new RAMP();
            ret.Red = new ushort[ rampSize ];
            ret.Green = new ushort[ rampSize ];
            ret.Blue = new ushort[ rampSize ];

            Array.Copy( this.Red, ret.Red, rampSize );
            Array.Copy( this.Green, ret.Green, rampSize );
            Array.Copy( this.Blue, ret.Blue, rampSize );

            return ret;
        }

        static List<byte> ArrayToBytes( ushort[] rampSection )
        {
            List<byte> bytes = new List<byte>();

            for ( int i = 0; i < rampSection.Length; i++ )
            {
                bytes.AddRange( BitConverter.GetBytes( rampSection[ i ] ) );
            }

            return bytes;
        }
    }
    public class WhiteTarget : ChromaticityTarget, IWhiteTarget
    {
        public WhiteTarget()
            : base()
        {
        }

        /// <summary>
        /// Writes the backing field instead of the WhitePoint setter, so the source's x and y are
        /// kept exactly rather than replaced from the WhitePoints table.
        /// </summary>
        public WhiteTarget( IWhiteTarget sourceTarget )
            : base()
        {
            this._WhitePoint = sourceTarget.WhitePoint;
            this.x = sourceTarget.x;
            this.y = sourceTarget.y;
        }

        private WhitePointTargets _WhitePoint;
        [System.Xml.Serialization.XmlAttribute]
        public WhitePointTargets WhitePoint
        {
            get { return _WhitePoint; }
            set
            {
                // A named point overwrites x and y from the table, while Custom keeps the current
                // coordinates, so setting Custom on a D65 white leaves D65's x and y. Unlike the
                // other setters, this one raises its event even when the value is unchanged.
                if ( value != WhitePointTargets.Custom )
                {
                    WhitePoints wP = WhitePoints.GetWhitePoint( value );
                    this.x = wP.x;
                    this.y = wP.y;
                }
                _WhitePoint = value;
                OnPropertyChanged( "WhitePoint" );
            }
        }
    }

    /// <summary>
    /// A 3×3 colour matrix kept as three named rows for XML; both constructors default to identity.
    /// </summary>
    public class CMS_Matrix
    {
        public CMS_Matrix()
        {
            Red = new CMS_MatrixRow( 1, 0, 0 );
            Green = new CMS_MatrixRow( 0, 1, 0 );
            Blue = new CMS_MatrixRow( 0, 0, 1 );
        }

        /// <summary>
        /// A null array yields identity. Otherwise only indices 0 to 2 in each dimension are read,
        /// so a smaller array throws and a larger one is partly ignored.
        /// </summary>
        public CMS_Matrix( double[ , ] matrix )
        {
            if ( matrix == null )
            {
                Red = new CMS_MatrixRow( 1, 0, 0 );
                Green = new CMS_MatrixRow( 0, 1, 0 );
                Blue = new CMS_MatrixRow( 0, 0, 1 );
            }
            else
            {
                Red = new CMS_MatrixRow( matrix[ 0, 0 ], matrix[ 0, 1 ], matrix[ 0, 2 ] );
                Green = new CMS_MatrixRow( matrix[ 1, 0 ], matrix[ 1, 1 ], matrix[ 1, 2 ] );
                Blue = new CMS_MatrixRow( matrix[ 2, 0 ], matrix[ 2, 1 ], matrix[ 2, 2 ] );
            }
        }

        /// <summary>
        /// Rows run Red, Green, Blue and so do the columns within each row, matching the array
        /// constructor. So GetMatrix()[1, 0] is Green.Red, and a round trip returns the same
        /// values.
        /// </summary>
        public double[ , ] GetMatrix()
        {
            double[ , ] matrix = new double[ 3, 3 ]
             {
                  { Red.Red, Red.Green, Red.Blue },
                  { Green.Red, Green.Green, Green.Blue },
                  { Blue.Red, Blue.Green, Blue.Blue }
             };

            return matrix;
        }

        [System.Xml.Serialization.XmlElement]
        public CMS_MatrixRow Red { get; set; }

        [System.Xml.Serialization.XmlElement]
        public CMS_MatrixRow Green { get; set; }

        [System.Xml.Serialization.XmlElement]
        public CMS_MatrixRow Blue { get; set; }
    }
    /// <summary>
    /// One matrix row held in public fields written as attributes; the empty constructor lets
    /// XmlSerializer create rows while reading.
    /// </summary>
    public class CMS_MatrixRow
    {
        public CMS_MatrixRow()
        {
        }
        public CMS_MatrixRow( double red, double green, double blue )
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }
        [System.Xml.Serialization.XmlAttribute]
        public double Red;

        [System.Xml.Serialization.XmlAttribute]
        public double Green;

        [System.Xml.Serialization.XmlAttribute]
        public double Blue;
    }

    public class XML_MonitorDBStore : INotifyPropertyChanged
    {
        private XML_Monitor MonitorXML;

        public event PropertyChangedEventHandler PropertyChanged;

        public XML_MonitorDBStore( XML_Monitor monitor )
        {
            this.MonitorXML = monitor;
        }

        private void XML_MonitorDBStore_SaveRequest( object sender, EventArgs e )
        {
        }

        public int MonitorID
        {
            get
            {
                return this.MonitorXML.MonitorID;
            }
        }

        public bool DeleteCurrentProfile()
        {
            return this.MonitorXML.CalibrationPresets.RemoveAll( preset => preset.ProfileID == this.MonitorXML.SelectedProfileID ) > 0;
        }

        public UInt32 BacklightMinutes
        {
            get { return this.MonitorXML.BacklightMinutes; }
        }

        public void IncrementBacklight( UInt32 minutes )
        {
            // Locks on the monitor object so concurrent IncrementBacklight calls on one monitor
            // can't lose an addition between read and write.
            lock ( MonitorXML )
            {
                MonitorXML.BacklightMinutes += minutes;
            }
        }

        protected void OnPropertyChanged( String propertyName )
        {
            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
}
