/*
 * Creates the IAlarm implementation chosen by configuration, loading it by reflection.
 */
using System.Configuration;
using System.Reflection;
namespace LorsaTor.DALFactory
{ 
   public  class Alarm
   { 
       public static LorsaTor.IDAL.IAlarm Create()
       { 
           string DAL = ConfigurationManager.AppSettings["mysqlDAL"];
           string ClassName = DAL + ".Alarm"; 
           // Yields null when the loaded assembly has no such class.
           return (LorsaTor.IDAL.IAlarm)Assembly.Load(DAL).CreateInstance(ClassName); 
       } 
   } 
}
