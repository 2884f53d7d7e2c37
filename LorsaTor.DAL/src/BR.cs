/*
 * Writes device readings and alarms into MySQL tables, and reads and flags per-device
 * configuration rows, opening a new connection on every call. insert maps a BR model onto 21
 * positional parameters that GetAdapterParameters builds and SetAdapterParameters fills, so their
 * index order must match the column list in SQL_INSERT_ELEC. selectConfig reads config_elec rows
 * whose status is '0', and updateConfigStatus sets status to '1', so once a device has been
 * updated selectConfig no longer returns its rows. The write methods check the device code inside
 * a transaction, and on any failure they roll back and rethrow.
 */
using System;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using LorsaTor.IDAL;
using LorsaTor.Model;
using System.Configuration;
using System.Data;

namespace LorsaTor.DAL
{
    /// <summary>
    /// Has no per-instance fields, so a single instance can serve repeated calls.
    /// </summary>
    public class BR : IBR
    {
        /// <summary>
        /// Read from the MySqlConnString app setting when the type is first used; each method opens
        /// its own connection from it.
        /// </summary>
        public static readonly string ConnectionStringOrderDistributedTransaction = ConfigurationManager.AppSettings["MySqlConnString"];

        /// <summary>
        /// This column order fixes the parameter positions: devcode, four voltages, twelve
        /// electricity values, temperature, humidity, windspeed and uptime, which is 21 in all.
        /// </summary>
        private const string SQL_INSERT_ELEC = "insert into data_elec (devcode,voltage1,voltage2,voltage3,voltage4,electricity1,electricity2,electricity3,electricity4,electricity5,electricity6,electricity7,electricity8,electricity9,electricity10,electricity11,electricity12,temperature,humidity,windspeed,uptime) " +
            "values (@devcode,@voltage1,@voltage2,@voltage3,@voltage4,@electricity1,@electricity2,@electricity3,@electricity4,@electricity5,@electricity6,@electricity7,@electricity8,@electricity9,@electricity10,@electricity11,@electricity12,@temperature,@humidity,@windspeed,@uptime)";

        /// <summary>
        /// Inserts one reading row. A null or empty DEVCODE throws before any SQL runs, and the
        /// catch rolls back the open transaction and rethrows the same exception object.
        /// </summary>
        public void insert(LorsaTor.Model.BR br)
        {
            using (MySqlConnection cn = new MySqlConnection(ConnectionStringOrderDistributedTransaction))
            {
                MySqlTransaction tran = null;
                try
                {
                    cn.Open();
                    tran = cn.BeginTransaction();

                    if (string.IsNullOrEmpty(br.DEVCODE))
                    {
                        throw new Exception("设备ID为空！");
                    }
                 
                    // A new array is built on each call, so commands never share parameter
                    // objects.
                    MySqlParameter[] parms = GetAdapterParameters();
                    SetAdapterParameters(parms, br);

                    MySqlCommand cmd = new MySqlCommand(SQL_INSERT_ELEC, cn);
                    foreach (MySqlParameter parm in parms)
                        cmd.Parameters.Add(parm);
                    cmd.ExecuteNonQuery();
                    tran.Commit();
                }
                catch (Exception e)
                {
                    if (null != tran)
                    {
                        tran.Rollback();
                    }
                    throw e;
                }
            }

        }

        /// <summary>
        /// Creates the parameters in the same order as the insert column list, with devcode
        /// declared as VarString of size 20 and uptime as DateTime.
        /// </summary>
        private static MySqlParameter[] GetAdapterParameters()
        {
            MySqlParameter[] _adapterParameters = null;
            if (null == _adapterParameters)
            {

                _adapterParameters = new MySqlParameter[] {
                                             new MySqlParameter("@devcode", MySqlDbType.VarString,20),
                                             new MySqlParameter("@voltage1", MySqlDbType.Float),
                                             new MySqlParameter("@voltage2", MySqlDbType.Float),
                                             new MySqlParameter("@voltage3", MySqlDbType.Float),
                                             new MySqlParameter("@voltage4", MySqlDbType.Float),
                                             new MySqlParameter("@electricity1", MySqlDbType.Float),
                                             new MySqlParameter("@electricity2", MySqlDbType.Float),
                                             new MySqlParameter("@electricity3", MySqlDbType.Float),
                                             new MySqlParameter("@electricity4", MySqlDbType.Float),
                                             new MySqlParameter("@electricity5", MySqlDbType.Float),
                                             new MySqlParameter("@electricity6", MySqlDbType.Float),
                                             new MySqlParameter("@electricity7", MySqlDbType.Float),
                                             new MySqlParameter("@electricity8", MySqlDbType.Float),
                                             new MySqlParameter("@electricity9", MySqlDbType.Float),
                                             new MySqlParameter("@electricity10", MySqlDbType.Float),
                                             new MySqlParameter("@electricity11", MySqlDbType.Float),
                                             new MySqlParameter("@electricity12", MySqlDbType.Float),
                                             new MySqlParameter("@temperature", MySqlDbType.Float),
                                             new MySqlParameter("@humidity", MySqlDbType.Float),
                                             new MySqlParameter("@windspeed", MySqlDbType.Float),
                                             new MySqlParameter("@uptime", MySqlDbType.DateTime)
                                      };
            }
            return _adapterParameters;
        }

        /// <summary>
        /// Fills the parameters by position: index 0 takes devcode, 1–4 take VOLTAGES, 5–16 take
        /// ELECTRICITYS and 17–20 take the scalar fields.
        /// </summary>
        private void SetAdapterParameters( MySqlParameter[] parms, LorsaTor.Model.BR br)
        {
            parms[0].Value = br.DEVCODE;

            int i=1;
            // A null reading is stored as NULL.
            foreach (float? voltage in br.VOLTAGES)
            {
                parms[i++].Value = voltage;
            }

            // Electricity starts at 5, just after the four voltage slots. With twelve values, j
            // runs from 5 to 16. The counts must be exactly four and twelve: a fifth voltage would
            // land at index 5 and then be overwritten by the first electricity value, and a
            // missing value leaves its slot unassigned.
            int j=5;
            foreach(float? electricity in br.ELECTRICITYS)
            {
                parms[j++].Value = electricity;
            }
            parms[17].Value = br.TEMPERATURE;
            parms[18].Value = br.HUMIDITY;
            parms[19].Value = br.WINDSPEED;
            parms[20].Value = br.UPTIME;

        }

        private const string SQL_INSERT_ALARM = "insert into alarm_elec (devcode,alarm) values (@devcode,@alarm)";
        /// <summary>
        /// Follows the same transaction pattern as insert. AddWithValue infers each parameter's
        /// type from the value it is given.
        /// </summary>
        public void insertAlarm(Model.Alarm alarm)
        {
            using (MySqlConnection cn = new MySqlConnection(ConnectionStringOrderDistributedTransaction))
            {
                MySqlTransaction tran = null;
                try
                {
                    cn.Open();
                    tran = cn.BeginTransaction();

                    if (string.IsNullOrEmpty(alarm.DEVCODE))
                    {
                        throw new Exception("设备ID为空！");
                    }
                    MySqlCommand cmd = new MySqlCommand(SQL_INSERT_ALARM, cn);
                    cmd.Parameters.AddWithValue("@devcode", alarm.DEVCODE);
                    cmd.Parameters.AddWithValue("@alarm", alarm.ALARM);
                    cmd.ExecuteNonQuery();
                    tran.Commit();
                }
                catch (Exception e)
                {
                    if (null != tran)
                    {
                        tran.Rollback();
                    }
                    throw e;
                }
            }
        }


        
        /// <summary>
        /// Returns a Config even when no row matches, and then every field keeps its default. If
        /// several pending rows exist, each pass of the loop overwrites the fields, so the last row
        /// read wins.
        /// </summary>
        public LorsaTor.Model.Config selectConfig(string devcode)
        {
            using (MySqlConnection cn = new MySqlConnection(ConnectionStringOrderDistributedTransaction))
            {
                MySqlDataReader dr = null;
                try
                {
                    cn.Open();
                    if (string.IsNullOrEmpty(devcode))
                    {
                        throw new Exception("设备ID为空！");
                    }
                    string sql = "select * from config_elec where status = '0' and devcode=@devcode";
                    MySqlCommand cmd = new MySqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@devcode", devcode);
                    dr = cmd.ExecuteReader();
                    Config config = new Config();
                    while (dr.Read())
                    {
                        if (dr.HasRows)
                        {
                            // Columns are read by ordinal, so this relies on the table's column
                            // order: ordinals 1 to 4 feed DEVCODE, IP, PORT and INTERVAL.
                            config.DEVCODE = dr.GetString(1);
                            config.IP = dr.IsDBNull(2) ? null : dr.GetString(2);
                            // A database NULL in port or interval becomes 0; for example, a row
                            // with a NULL interval gives INTERVAL = 0.
                            config.PORT = dr.IsDBNull(3) ? (ushort)0 : dr.GetUInt16(3);
                            config.INTERVAL = dr.IsDBNull(4) ? (ushort)0 : dr.GetUInt16(4);
                        }
                    }
                    return config;
                }
                catch (Exception e)
                {
                    // Wraps the error in a plain Exception that carries only the original message.
                    throw new Exception(e.Message);
                }
                finally
                {
                    // dr is still null when the device-code check or ExecuteReader throws, so this
                    // check is needed before closing. The reader is closed before the connection.
                    if (dr != null)
                    {
                        dr.Close();
                    }
                    cn.Close();
                }

            }
        }


        /// <summary>
        /// Sets status to '1' on every config_elec row for the device, whatever its current status,
        /// so selectConfig stops returning them. When no rows match, the update affects nothing and
        /// still commits.
        /// </summary>
        public void updateConfigStatus(string devcode)
        {
            using (MySqlConnection cn = new MySqlConnection(ConnectionStringOrderDistributedTransaction))
            {
                MySqlTransaction tran = null;
                try
                {
                    cn.Open();
                    tran = cn.BeginTransaction();

                    if (string.IsNullOrEmpty(devcode))
                    {
                        throw new Exception("设备ID为空！");
                    }
                    string sql = "update config_elec set status = '1' where devcode=@devcode";
                    MySqlCommand cmd = new MySqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@devcode", devcode);
                    cmd.ExecuteNonQuery();
                    tran.Commit();
                }
                catch (Exception e)
                {
                    if (null != tran)
                    {
                        tran.Rollback();
                    }
                    throw e;
                }
            }
        }
    }
}
