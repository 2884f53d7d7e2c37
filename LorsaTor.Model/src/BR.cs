/*
 * Carries one device reading as a mutable data object: lists of nullable voltage and current
 * values, nullable temperature, humidity and wind speed, a device time, a string CELL, an OPENING
 * value and a log time. Every property is a plain get/set over its private field, so callers fill
 * or read the object field by field with no checks. Nullable floats let a missing reading stay
 * null rather than become zero. OPENING, UPTIME and LOGTIME are not nullable and start at 0 and
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace LorsaTor.Model
{
    public class BR
    {
        /// <summary>
        /// Both lists start empty rather than null, so a fresh object can be iterated safely until
        /// a setter assigns null, which nothing prevents. Each element is nullable, so one missing
        /// entry need not drop the others.
        /// </summary>
        private List<float?> voltages = new List<float?>();
        private List<float?> electricitys = new List<float?>();
        private string devCode;
        private float? temperature;
        private float? humidity;
        private float? windspeed;
        private DateTime upTime;
        private string cell;
        /// <summary>
        /// Unlike the sensor floats, this is not nullable, so an unset opening reads as 0 and looks
        /// the same as a real zero.
        /// </summary>
        private float opening;
        private DateTime logTime;

        /// <summary>
        ///设备标志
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
        /// 电压
        /// </summary>
        public List<float?> VOLTAGES
        {
            get
            {
                return voltages;
            }

            set
            {
                voltages = value;
            }
        }

        /// <summary>
        /// 电流
        /// </summary>
        public List<float?> ELECTRICITYS
        {
            get
            {
                return electricitys;
            }

            set
            {
                electricitys = value;
            }
        }

        /// <summary>
        /// 环境温度
        /// </summary>
        public float? TEMPERATURE
        {
            get
            {
                return temperature;
            }

            set
            {
                temperature = value;
            }
        }

        /// <summary>
        /// 环境湿度
        /// </summary>
        public float? HUMIDITY
        {
            get
            {
                return humidity;
            }

            set
            {
                humidity = value;
            }
        }

        /// <summary>
        /// 风速
        /// </summary>
        public float? WINDSPEED
        {
            get
            {
                return windspeed;
            }

            set
            {
                windspeed = value;
            }
        }

        /// <summary>
        /// 设备时间
        /// </summary>
        public DateTime UPTIME
        {
            get
            {
                return upTime;
            }

            set
            {
                upTime = value;
            }
        }

        /// <summary>
        /// 电量
        /// </summary>
        public string CELL
        {
            get
            {
                return cell;
            }

            set
            {
                cell = value;
            }
        }

        /// <summary>
        /// 开度
        /// </summary>
        public float OPENING
        {
            get
            {
                return opening;
            }

            set
            {
                opening = value;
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
