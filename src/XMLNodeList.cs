/*
 * ArrayList of XML nodes used as a stack; Pop removes and returns the last entry and throws when
 * the list is empty.
 */
using System.Collections;
public class XMLNodeList : ArrayList
{
    public XMLNode Pop()
    {
        XMLNode node = this[Count - 1] as XMLNode;
        RemoveAt(Count - 1);
        return node;
    }

    public void Push(XMLNode node)
    {
        Add(node);
    }

}
