/*
 * Navigates a parsed XML tree of nested hashtables and lists using paths such as
 * "root>items>0>name". Any segment that follows a list is read as a numeric index. GetNodeList,
 * GetNode and GetValue each call GetObject and cast the result with as, so a result of the wrong
 * type comes back as null.
 */
using System;
using System.Collections;

public class XMLNode:Hashtable{


  /*
   * look for xml info. ex : root>archive
   */
  public XMLNodeList GetNodeList(string path)
  {
    return GetObject(path) as XMLNodeList;
  }

  public XMLNode GetNode(string path)
  {
    return GetObject(path) as XMLNode;
  }

  public string GetValue(string path)
  {
    return GetObject(path) as string;
  }
  /*
   * look for xml info. ex : root>archive
   */
  private object GetObject(string path)
  {
    XMLNode node=this;
    XMLNodeList nodelist=null;
    bool nodelistsearch=false;
    object val=null;
    string[] paths = path.Split('>');
    
    for(int i=0;i<paths.Length;i++)
    {
      if(!nodelistsearch)
      {
        // A Hashtable lookup returns null for a missing key.
        val=node[paths[i]];
        
        if (val is XMLNodeList)
        {
          nodelist=val as XMLNodeList;
          nodelistsearch=true;
        }
        else
        {
          // A non-list value found before the last segment ends the search early, and the part of
          // the path actually walked is logged.
          if(i!=paths.Length-1)
          {
            string trueSearch=string.Empty;
            for(int j=0;j<=i;j++)
            {
              trueSearch+=(">"+paths[j]);
            }
            UnityEngine.Debug.Log("xml path search truncated. Wanted: "+path+" got: "+trueSearch);
          }
          return val;
        }
      }
      else
      {
        // The segment after a list must be numeric, or int.Parse throws.
        val=node=nodelist[int.Parse(paths[i])] as XMLNode;
        nodelistsearch=false;
      }
    }
    
    // A path that ends on a list returns the list itself.
    if(nodelistsearch)
    {
      return nodelist;
    }
    
    return node;
    
  }
}
