/*
 * Loads the assembly named by the mysqlDAL app setting and creates its BR class as the data-access
 * object.
 */
using System.Reflection;
using System.Configuration;
namespace LorsaTor.DALFactory
{ 
  public  class BR 
  { 
      public static LorsaTor.IDAL.IBR Create()
      { 
          string DAL = ConfigurationManager.AppSettings["mysqlDAL"];
          string ClassName = DAL + ".BR";
          return (LorsaTor.IDAL.IBR)Assembly.Load(DAL).CreateInstance(ClassName);
      } 
  } 
}
