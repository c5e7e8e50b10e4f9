/*
 * Reports the sliding-block puzzle solved when every configured target cell in the sibling click
 * action's grid holds an object whose name matches the expected piece.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HuaRongDaoCheck : NodeCompletionCheck
{
    [System.Serializable]
    public class NodeIndex
    {
        public GameObject go;
        public int index;
    }
    public NodeIndex[] AnwserIndex;

    public override bool Check(NodeController controller)
    {
        var map = gameObject.GetComponent<HuaRongDaoClickAction>().GameMap;
        return AnwserIndex.All(n =>
        {
            return map[n.index] != null && map[n.index].name == n.go.name;
        });
    }
}
