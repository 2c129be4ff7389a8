/*
 * Loads city names from the first column of a tab-separated file into a CityNameNode, skipping
 * lines whose first cell starts with '*'.
 */
using System.Collections.Generic;
namespace Interplanetary {
public class CityNameNode
	{
		public List<string> names;
		
	  public CityNameNode ()
		{
			names = new List<string>();
		}
	  
	  public void PutListToNameList(List<string> _l)
	  {
		  // Copies the given list, so later changes to the caller's list don't reach names.
		  names = new List<string>(_l);
	  }
	  
	  public void AddToNameList(string _n)
	  {
		  names.Add (_n);
	  }
	}
	
	public class CityNameNodeBuilder
	{
		public CityNameNodeBuilder()
		{
		}
		
		public static CityNameNode ConstructNameNodeList(string filepath)
		{
			CityNameNode cityNames = new CityNameNode();
			cityNames.PutListToNameList( FileReader.ReadAllStringsFromFirstColumn(filepath) );
			
			return cityNames;
		}
	}
}
