/*
 * Holds connection settings for one device as a mutable data object: a device code, an IP string,
 * a port, an interval and an enabled flag. Each one is a plain get/set over a private field.
 */
namespace LorsaTor.Model
{
    public class Config
    {
        private string devcode;
        /// <summary>
        /// The IP is kept as an unparsed string, and nothing here checks its format.
        /// </summary>
        private string ip;
        /// <summary>
        /// PORT and INTERVAL are ushort, so their values run from 0 through 65535, and an unset one
        /// reads as 0.
        /// </summary>
        private ushort port;
        private ushort interval;
        /// <summary>
        /// Defaults to false, so a new Config counts as disabled until STATUS is set.
        /// </summary>
        private bool status;

        /// <summary>
        /// 设备code
        /// </summary>
        public string DEVCODE
        {
            get
            {
                return devcode;
            }

            set
            {
                devcode = value;
            }
        }

        /// <summary>
        /// IP配置
        /// </summary>
        public string IP
        {
            get
            {
                return ip;
            }

            set
            {
                ip = value;
            }
        }

        /// <summary>
        /// Port配置
        /// </summary>
        public ushort PORT
        {
            get
            {
                return port;
            }

            set
            {
                port = value;
            }
        }
        /// <summary>
        /// 时间间隔配置
        /// </summary>
        public ushort INTERVAL
        {
            get
            {
                return interval;
            }

            set
            {
                interval = value;
            }
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool STATUS
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
            }
        }
    }
}
