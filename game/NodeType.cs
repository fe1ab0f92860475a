/// <summary>
/// Role of a path node: the start of the route, a link along it, or its end.
/// </summary>
public enum NodeType
{
	StartNode,
	LinkNode,
	EndNode
}
