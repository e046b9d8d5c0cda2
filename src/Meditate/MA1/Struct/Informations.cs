/*
 * Keeps the updater's in-memory model of one device. This covers per-unit firmware file names,
 * device IDs and update flags, identity and version arrays, and five fixed-size tables of Property
 * or RadioProperty entries for OSD parameters, gimbal parameters, radio channels, radio
 * calibration and flight info. Each table is indexed by casting an enum to int, so the enum values
 * must match table positions. Bulk setters take a whole Int16 array, reject any other length and
 * skip null slots, while bulk getters report null slots as 0. Values are stored as raw device
 * numbers, and each RadioProperty's zoom and offset convert them to a UI scale.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Norremex.Meditate.MA1.Struct
{
    public class Informations : INotifyPropertyChanged
    {
        /// <summary>
        /// FileName, NeedReConnect, NeedUpdate, ExistDevice and DeviceID are parallel five-entry
        /// arrays: the same index describes the same unit in each of them.
        /// </summary>
        public string[] FileName = {"/TILT_v1.0.92.bin",  "/ROLL_v1.0.92.bin", "/PAN_v1.0.92.bin", "/OSD v1.0.37.bin", "/IMU_v1.0.13.bin"};
        public bool[] NeedReConnect = { true, false, false, false, false};
        public bool[] NeedUpdate = { true, true, true, true, true};
        public bool[] ExistDevice = { true, true, true, true, true };
        public byte[] DeviceID = { 0x15, 0x16, 0x17,  0x9B, 0x9F};

        public event PropertyChangedEventHandler PropertyChanged;
        public String[] UsbID { get { return usbID; } }
        /// <summary>
        /// MacAddress, SerialNumber, FwVersion and BLVersion raise PropertyChanged only when a
        /// whole new array is assigned; writing into one element raises nothing, and SwVersion
        /// never notifies.
        /// </summary>
        public Byte[] MacAddress { get { return macAddress; } set { macAddress = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("MacAddress")); } }
        public Byte[] SerialNumber { get { return serialNumber; } set { serialNumber = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("SerialNumber")); } }
        public int[] SwVersion { get { return _SwVersion; } set { _SwVersion = value;} }
        public int[] FwVersion { get { return _FwVersion; } set { _FwVersion = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FwVersion")); } }
        public int[] BLVersion { get { return _BLVersion; } set { _BLVersion = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("BLVersion")); } }

        /// <summary>
        /// These table references are readonly, but the entries inside them stay mutable and change
        /// through the setters below.
        /// </summary>
        private readonly Property[] OSDParamData;
        private readonly Property[] gimbalParamData;
        private readonly RadioProperty[] radios;
        private readonly RadioProperty[] radioCalibrates;  
        private readonly RadioProperty[] flightInfo;
        private string[] usbID = { "USB\\\\VID_2A74&PID_4715" };
        /// <summary>
        /// Allocated at their full sizes up front, so the getters return zero-filled arrays instead
        /// of null until a setter replaces them.
        /// </summary>
        private Byte[] macAddress = new Byte[6];
        private Byte[] serialNumber = new Byte[8];
        private int[] _SwVersion = { 1, 0, 92};
        /// <summary>
        /// FwVersion and BLVersion start as three zeros, while SwVersion starts at 1, 0, 92.
        /// </summary>
        private int[] _FwVersion = new int[3];
        private int[] _BLVersion = new int[3];
        /// <summary>
        /// These lengths size the tables in the constructor and are the exact array lengths that
        /// the bulk setters accept.
        /// </summary>
        public int OSDParamLength { get { return 18; } }
        public int GimbalParamLength { get { return 34; } }
        public int RadioLength { get { return 16; } }
        public int RadioCalibrateLength { get { return 8; } }
        public int FlightInfoLength { get { return 10; } }      
        public byte Page = 0; 
        /// <summary>
        /// Each assigned slot holds the Radio member whose int value equals the slot index; the
        /// array has room for ten.
        /// </summary>
        private Radio[] radioMapping;
        public Radio[] RadioMapping { get { return radioMapping; } }
        public byte SourceID = 0x01; // 1號PC

        #region Constructor
        /// <summary>
        /// RadioProperty entries take (min, max, default, zoom, offset) and start at their default
        /// value. The constructor assigns every slot of all five tables, so the null checks in the
        /// bulk methods only take effect if an assignment is removed.
        /// </summary>
        public Informations()
        {
            OSDParamData = new Property[OSDParamLength];
            OSDParamData[0] = new Property(0, 1, 0, 1, 0);         //OSD 開起休眠
            OSDParamData[1] = new Property(0, 1, 1, 1, 0);         //OSD 飛行高度模式
            OSDParamData[2] = new Property(0, 1, 0, 1, 0);         //OSD 飛行速度模式
            OSDParamData[3] = new Property(-32, 31, 0, 1, 0);       //OSD 飛行時間時區
            OSDParamData[4] = new Property(-16, 15, 0, -1, 0);      //OSD 攝氏/華氏
            OSDParamData[5] = new Property(0, 1, 0, 1, 0);         //rcTiltEnable
            OSDParamData[6] = new Property(0, 8, 0, 1, 0);         //Tilt和PTZ Control使用的Radio的端子
            OSDParamData[7] = new Property(1, 2, 1, 1, 0);         //OSD的RS232 baudrate  
            OSDParamData[8] = new Property(0, 0, 0, 1, 0);         //888888
            OSDParamData[9] = new Property(0, 0, 0, 1, 0);         //888888
            OSDParamData[10] = new Property(0, 0, 0, 1, 0);        //888888
            OSDParamData[11] = new Property(0, 0, 0, 1, 0);        //888888
            OSDParamData[12] = new Property(0, 0, 0, 1, 0);        //888888
            OSDParamData[13] = new Property(0, 0, 0, 1, 0);        //888888
            OSDParamData[14] = new Property(0, 0, 0, 1, 0);        //888888
            OSDParamData[15] = new Property(0, 0, 0, 1, 0);        //888888
            OSDParamData[16] = new Property(0, 0, 0, 1, 0);        //888888
            OSDParamData[17] = new Property(0, 0, 0, 1, 0);        //888888
            
            // Slots 17 to 32 come in pairs: each odd slot from 17 to 31 shares the first two
            // arguments 0 and 8 and has its own third argument from 1 to 8, and the even slot
            // after it takes -1 and 1. Odd slots are assigned before the even ones, but the
            // finished table has all 34 slots filled.
            gimbalParamData = new Property[GimbalParamLength];
            gimbalParamData[0] = new Property(10, 200, 100, 1, 0);  //walkingRate
            gimbalParamData[1] = new Property(-100, 100, 0, 10, 0);  //walkingExpo
            gimbalParamData[2] = new Property(10, 200, 100, 1, 0);  //stickRate
            gimbalParamData[3] = new Property(-100, 100, 0, 10, 0);    //stickExpo
            gimbalParamData[4] = new Property(10, 200, 100, 1, 0);    //buttonRate
            gimbalParamData[5] = new Property(-100, 100, 0, 10, 0);   //buttonExpo
            gimbalParamData[6] = new Property(0, 1, 0, 1, 0);       //PanPriority
            gimbalParamData[7] = new Property(0, 1, 0, 1, 0);       //RollPriority
            gimbalParamData[8] = new Property(0, 1, 0, 1, 0);       //TiltPriority
            gimbalParamData[9] = new Property(30, 120, 60, 1, 0);   //Pan Vmax
            gimbalParamData[10] = new Property(30, 120, 60, 1, 0);    //Roll Vmax
            gimbalParamData[11] = new Property(30, 120, 60, 1, 0);     //Tilt Vmax
            gimbalParamData[12] = new Property(0, 2, 0, 1, 0);        //Pan 速度控制堆疊 如果為1則速度是往上堆疊而不是直接設定速度 為2時為角度堆疊而非速度堆疊
            gimbalParamData[13] = new Property(0, 2, 0, 1, 0);        //Tilt 
            gimbalParamData[14] = new Property(0, 30, 0, 1, 0);       //360度攝影feedforward
            gimbalParamData[15] = new Property(-120, 0, -90, -1, 0); //值 0~120 對應到 Horizontal Gain從 20 到 0.4 (fix to 90) 
            gimbalParamData[16] = new Property(0, 1, 0, 1, 0);       //888888  ParamOffset 16
            
            gimbalParamData[17] = new Property(0, 8, 0+4, 1, 0);      //Tilt_Upper_Limit
            gimbalParamData[19] = new Property(0, 8, 0+2, 1, 0);      //Pan_Lower_Limit
            gimbalParamData[21] = new Property(0, 8, 0+1, 1, 0);       //Pan_Upper_Limit
            gimbalParamData[23] = new Property(0, 8, 0+5, 1, 0);      //Tilt_Lower_Limit
            gimbalParamData[25] = new Property(0, 8, 0+6, 1, 0);     //Roll下極限
            gimbalParamData[27] = new Property(0, 8, 0+7, 1, 0);     //Roll上極限
            gimbalParamData[29] = new Property(0, 8, 0+3, 1, 0);       //Home Mode
            gimbalParamData[31] = new Property(0, 8, 0+8, 1, 0);     //888888
           

            gimbalParamData[18] = new Property(-1, 1, 1, 1, 0);       //Tilt_limit_direction        
            gimbalParamData[20] = new Property(-1, 1, -1, -1, 0);       //Pan_limit_direction
            gimbalParamData[22] = new Property(-1, 1, 1, 1, 0);       //Pan_limit_direction
            gimbalParamData[24] = new Property(-1, 1, 1, 1, 0);       //Tilt_limit_direction
            gimbalParamData[26] = new Property(-1, 1, 1, 1, 0);      //Roll方向
            gimbalParamData[28] = new Property(-1, 1, 1, 1, 0);      //Roll方向
            gimbalParamData[30] = new Property(-1, 1, 1, 1, 0);       //Home Param
            gimbalParamData[32] = new Property(-1, 1, 1, 1, 0);      //888888

            gimbalParamData[33] = new Property(0, 1, 0, 1, 0);       //888888  888888 Offset 32  

            // Channel entries 1 to 9 use zoom 5, so a raw 500 shows as 100 on the UI scale; entry
            // 9 alone starts at -500 instead of 0.
            radios = new RadioProperty[RadioLength];
            radios[0] = new RadioProperty(-500, 500, 0, 1, 0);          //Timestamp
            radios[1] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[2] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[3] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[4] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[5] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[6] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[7] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[8] = new RadioProperty(-500, 500, 0, 5, 0);          //PortMinValue
            radios[9] = new RadioProperty(-500, 500, -500, 5, 0);       //PortMinValue
            radios[10] = new RadioProperty(0, 200, 0, 1, 0);          //RCLostTime  0~300 * 100
            radios[11] = new RadioProperty(0, 1, 1, 1, 0);          //RCLostPattern
            radios[12] = new RadioProperty(0, 1, 0, 1, 0);          //RC Device 0:Futaba , MX16 1:Sanwa
            radios[13] = new RadioProperty(0, 1, 0, 1, 0);          //RCSbus    20130523上線版本defaul:0 關閉不開啟  1:RFD
            radios[14] = new RadioProperty(0, 1, 0, 1, 0);          //RCSbus for MA-4
            radios[15] = new RadioProperty(0, 10, 0, 1, 0);         //該參數需在送完主參數設定

            radioCalibrates = new RadioProperty[RadioCalibrateLength];
            // Calibration entries map raw 64 to 1984 through offset 1024 and zoom 6.4, giving a UI
            // range of -150 to 150. Although the slots are written out of order, even slots end up
            // defaulting to the top of the range (1984) and odd slots to the bottom (64).
            radioCalibrates[0] = new RadioProperty(64, 1984, 1984, 0.4F * 16, 1024);          //PortMinValue
            radioCalibrates[1] = new RadioProperty(64, 1984, 64, 0.4F * 16, 1024);          //PortMinValue
            radioCalibrates[2] = new RadioProperty(64, 1984, 1984, 0.4F * 16, 1024);          //PortMinValue
            radioCalibrates[3] = new RadioProperty(64, 1984, 64, 0.4F * 16, 1024);          //PortMinValue
            radioCalibrates[7] = new RadioProperty(64, 1984, 1984, 0.4F * 16, 1024);          //PortMinValue
            radioCalibrates[6] = new RadioProperty(64, 1984, 64, 0.4F * 16, 1024);          //PortMinValue
            radioCalibrates[4] = new RadioProperty(64, 1984, 1984, 0.4F * 16, 1024);          //PortMinValue
            radioCalibrates[5] = new RadioProperty(64, 1984, 64, 0.4F * 16, 1024);          //PortMinValue

            flightInfo = new RadioProperty[FlightInfoLength];
            flightInfo[0] = new RadioProperty(0, 400, 0, 1, 0);   //2013年新加ESC
            flightInfo[1] = new RadioProperty(0, 1, 0, 1, 0);   //2014年新加
            flightInfo[2] = new RadioProperty(1, 5, 2, 1, 0);   //2014年新加
            // Entries 3 to 7 use zoom 10, so a raw 400 shows as 40.
            flightInfo[3] = new RadioProperty(-400, 400, 0, 10, 0);
            flightInfo[4] = new RadioProperty(-400, 400, 0, 10, 0);
            flightInfo[5] = new RadioProperty(-400, 400, 0, 10, 0);
            flightInfo[6] = new RadioProperty(-400, 600, 0, 10, 0);
            flightInfo[7] = new RadioProperty(-400, 600, 0, 10, 0);
            // These cover the whole Int16 range with zoom 10,000,000, so a raw 32767 shows as
            // about 0.0033.
            flightInfo[8] = new RadioProperty(Int16.MinValue, Int16.MaxValue, 0, 10000000, 0);
            flightInfo[9] = new RadioProperty(Int16.MinValue, Int16.MaxValue, 0, 10000000, 0);
                  
            radioMapping = new Radio[10];
            radioMapping[(int)Radio.None] = Radio.None;
            radioMapping[(int)Radio.R1] = Radio.R1;
            radioMapping[(int)Radio.R2] = Radio.R2;
            radioMapping[(int)Radio.R3] = Radio.R3;
            radioMapping[(int)Radio.R4] = Radio.R4;
            radioMapping[(int)Radio.R5] = Radio.R5;
            radioMapping[(int)Radio.R6] = Radio.R6;
            radioMapping[(int)Radio.R7] = Radio.R7;
            radioMapping[(int)Radio.R8] = Radio.R8;
            radioMapping[(int)Radio.Min] = Radio.Min;

        }
        #endregion

        #region ParamData Method

        /// <summary>
        /// Each overload reads its own table, so an OSDParam and a GimbalParam with the same int
        /// value read different entries; a value beyond the table's length throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Int16 GetParamDataValue(OSDParam set)
        {
            return OSDParamData[(int)set].Value;
        }

        public Int16 GetParamDataValue(GimbalParam set)
        {
            return gimbalParamData[(int)set].Value;
        }

        public void SetParamDataValue(OSDParam set, Int16 value)
        {
            OSDParamData[(int)set].Value = value;
        }

        public void SetParamDataValue(GimbalParam set, Int16 value)
        {
            gimbalParamData[(int)set].Value = value;
        }

        /// <summary>
        /// Unlike the other setters, this writes through the entry's UIValue instead of its raw
        /// Value, and it exists only for gimbal entries.
        /// </summary>
        public void SetParamDataUIValue(GimbalParam set, double value)
        {
            gimbalParamData[(int)set].UIValue = value;
        }          

        public Property GetParamDataProperty(OSDParam set)
        {
            return OSDParamData[(int)set];
        }

        public Property GetParamDataProperty(GimbalParam set)
        {
            return gimbalParamData[(int)set];
        }

        /// <summary>
        /// Reports a null slot as 0, so the result always has exactly OSDParamLength values in
        /// table order.
        /// </summary>
        public Int16[] GetAllOSDParamDataValue()
        {
            Int16[] values = new Int16[OSDParamLength];
            for (int i = 0; i < OSDParamLength; i++)
            {
                if (OSDParamData[i] == null)
                {
                    values[i] = 0;
                }
                else
                {
                    values[i] = OSDParamData[i].Value;
                }
            }
            return values;
        }

        public Int16[] GetAllGimbalParamDataValue()
        {
            Int16[] values = new Int16[GimbalParamLength];
            for (int i = 0; i < GimbalParamLength; i++)
            {
                if (gimbalParamData[i] == null)
                {
                    values[i] = 0;
                }
                else
                {
                    values[i] = gimbalParamData[i].Value;
                }
            }
            return values;
        }

        /// <summary>
        /// A wrong-sized array is logged and rejected before any slot changes; otherwise values are
        /// copied by position, so values[i] lands in slot i.
        /// </summary>
        public bool SetAllOSDParamDataValue(Int16[] values)
        {
            if (values.Length != OSDParamLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.Meditate.MA1.Struct.Information.SetAllOSDParamDataValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < OSDParamLength; i++)
            {
                if (OSDParamData[i] != null)
                {
                    OSDParamData[i].Value = values[i];
                }
            }
            return true;
        }

        public bool SetAllGimbalParamDataValue(Int16[] values)
        {
            if (values.Length != GimbalParamLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.Meditate.MA1.Struct.Information.SetAllGimbalParamDataValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < GimbalParamLength; i++)
            {
                if (gimbalParamData[i] != null)
                {
                    gimbalParamData[i].Value = values[i];
                }
            }
            return true;
        }
        #endregion

        #region Radio Method
        public Int16 GetRadioValue(Radio radio)
        {
            return radios[(int)radio].Value;
        }

        /// <summary>
        /// Uses the same length rule; each value goes through RadioProperty.Value, so every entry
        /// raises both Value and UIValue notifications. Only the first eight of the sixteen values
        /// are written to the log.
        /// </summary>
        public bool SetAllRadioValue(Int16[] values)
        {
            if (values.Length != RadioLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.Meditate.MA1.Struct.Information.SetAllRadioValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < RadioLength; i++)
            {
                if (radios[i] != null)
                {
                    radios[i].Value = values[i];
                }
            }
            Log.ToConsole(LogMsgType.Error, values[0] + " " + values[1] + " " + values[2] + " " + values[3] + " " + values[4] + " " + values[5] + " " + values[6] + " " + values[7]);
            return true;
        }

        /// <summary>
        /// Returns the stored entry itself, not a copy, so bindings on it follow later bulk updates
        /// through its change events.
        /// </summary>
        public RadioProperty GetRadioProperty(Radio radio)
        {
            return radios[(int)radio];
        }
        #endregion

        #region Calibrate Method
        //64-2048-(1024)-(6.4/16)  2048+64
        public Int16 GetCalibrateValue(RadioCalibrate radioCalibrate)
        {
            return radioCalibrates[(int)radioCalibrate].Value;
        }
        /// <summary>
        /// Accepts exactly eight values, one per calibration slot, and logs only the first six.
        /// </summary>
        public bool SetAllCalibrateValue(Int16[] values)
        {
            if (values.Length != RadioCalibrateLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.Meditate.MA1.Struct.Information.SetAllCalibrateValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < RadioCalibrateLength; i++)
            {
                if (radioCalibrates[i] != null)
                {
                    radioCalibrates[i].Value = values[i];
                }
            }
            Log.ToConsole(LogMsgType.Error, values[0] + " " + values[1] + " " + values[2] + " " + values[3] + " " + values[4] + " " + values[5]);
            return true;
        }

        public RadioProperty GetCalibrateValueProperty(RadioCalibrate radioCalibrate)
        {
            return radioCalibrates[(int)radioCalibrate];
        }
        #endregion

        #region FlightInfo Method
        public Int16 GetFlightInfoValue(FlightInfo fi)
        {
            return flightInfo[(int)fi].Value;
        }
        /// <summary>
        /// Accepts exactly ten values and logs all of them after the copy.
        /// </summary>
        public bool SetAllFlightInfoValue(Int16[] values)
        {
            if (values.Length != FlightInfoLength)
            {

                Log.ToConsole(LogMsgType.Error, "Norremex.Meditate.MA1.Struct.Information.SetAllFlightInfoValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < FlightInfoLength; i++)
            {
                if (flightInfo[i] != null)
                {
                    flightInfo[i].Value = values[i];
                }
            }
            Log.ToConsole(LogMsgType.Error, values[0] + " " + values[1] + " " + values[2] + " " + values[3] + " " + values[4] + " " + values[5] + " " + values[6] + " " + values[7] + " " + values[8] + " " + values[9]);
            return true;
        }

        public RadioProperty GetFlightInfoProperty(FlightInfo fi)
        {
            return flightInfo[(int)fi];
        }
        #endregion

        #region Clear Method

        /// <summary>
        /// Resets OSD and gimbal entries to their defaults but leaves radio, calibration and flight
        /// info entries unchanged.
        /// </summary>
        public void ClearParamDatas()
        {
            foreach (Property p in OSDParamData)
            {
                if (p != null)
                {
                    p.Clear();
                }
            }
            foreach (Property p in gimbalParamData)
            {
                if (p != null)
                {
                    p.Clear();
                }
            }
        }

        /// <summary>
        /// Also resets the radio entries, which raises their change events; calibration and flight
        /// info entries keep their current values.
        /// </summary>
        public void Clear()
        {
            foreach (Property p in OSDParamData)
            {
                if (p != null)
                {
                    p.Clear();
                }
            }
            foreach (Property p in gimbalParamData)
            {
                if (p != null)
                {
                    p.Clear();
                }
            }
            foreach (RadioProperty p in radios)
            {
                if (p != null)
                {
                    p.Clear();
                }
            }
        }

        /// <summary>
        /// Compares only the gimbal parameter values, in order, and ignores the OSD, radio,
        /// calibration, flight and identity data. It takes Informations rather than object, so it
        /// overloads object.Equals instead of overriding it.
        /// </summary>
        public bool Equals(Informations p)
        {
            if (p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return GetAllGimbalParamDataValue().SequenceEqual(p.GetAllGimbalParamDataValue());

        }
        #endregion

    }
}
