// Stand-in for XMLNodeList (XMLParser library): the elements of one tag under a parent.
using System.Collections;

public class XMLNodeList : ArrayList
{
}
