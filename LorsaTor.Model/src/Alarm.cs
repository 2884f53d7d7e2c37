/*
 * Holds one alarm record as a plain data object: a device code, an alarm string and a log
 * timestamp. Each one is a get/set property over a private field, with no validation or
 * conversion.
 */
using System;

namespace LorsaTor.Model
{
    public class Alarm
    {
        private string alarm;
        private string devCode;
        /// <summary>
        /// DateTime is a value type, so this reads as DateTime.MinValue until LOGTIME is set.
        /// </summary>
        private DateTime logTime;

        /// <summary>
        /// 设备标志
        /// </summary>
        public string DEVCODE
        {
            get
            {
                return devCode;
            }

            set
            {
                devCode = value;
            }
        }

        /// <summary>
        /// 警告
        /// </summary>
        public string ALARM
        {
            get
            {
                return alarm;
            }

            set
            {
                alarm = value;
            }
        }

        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime LOGTIME
        {
            get
            {
                return logTime;
            }

            set
            {
                logTime = value;
            }
        }
    }
}
