/*
 * Creates the IBRCJ implementation named by the mysqlDAL setting, loading it by reflection.
 */
using System.Reflection;
using System.Configuration;
namespace LorsaTor.DALFactory
{ 
  public  class BRCJ 
  { 
      public static LorsaTor.IDAL.IBRCJ Create()
      { 
          string DAL = ConfigurationManager.AppSettings["mysqlDAL"];
          // Setting X selects class X.BRCJ inside assembly X.
          string ClassName = DAL + ".BRCJ";
          return (LorsaTor.IDAL.IBRCJ)Assembly.Load(DAL).CreateInstance(ClassName);
      } 
  } 
}
