// Stands in for the SimpleJSON library: ScreenMap.cs imports the namespace and uses nothing in it;
// a namespace with no type is not seen by an importing assembly, so it holds one empty node.
namespace SimpleJSON
{
	public class JSONNode { }
}
