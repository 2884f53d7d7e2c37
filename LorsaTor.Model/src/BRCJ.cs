/*
 * Holds one record as plain mutable data: an identifier, a device code, two timestamps, a cell
 * number and two float values, each exposed through a property that reads and writes its backing
 * field with no checks.
 */
using System;

namespace LorsaTor.Model
{
    public class BRCJ
    {
        private long dbId;

        public long DBID
        {
            get { return dbId; }
            set { dbId = value; }
        }
        /// <summary>
        /// Stays null until assigned, since nothing initialises it.
        /// </summary>
        private string devCode;

        public string DEVCODE
        {
            get { return devCode; }
            set { devCode = value; }
        }
        /// <summary>
        /// Both DateTime fields default to DateTime.MinValue until set.
        /// </summary>
        private DateTime logTime;

        public DateTime LOGTIME
        {
            get { return logTime; }
            set { logTime = value; }
        }
        private int cell;

        public int CELL
        {
            get { return cell; }
            set { cell = value; }
        }
        private float sedimentation;

        public float SEDIMENTATION
        {
            get { return sedimentation; }
            set { sedimentation = value; }
        }
        private float temperature;

        public float TEMPERATURE
        {
            get { return temperature; }
            set { temperature = value; }
        }
        private DateTime upTime;

        public DateTime UPTIME
        {
            get { return upTime; }
            set { upTime = value; }
        }
    }
}
