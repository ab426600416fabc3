// 替身（stand-in）：这不是 Fungus 对话库，只是它的一个小替身。流程图（Flowchart）的消息只是被记下来，
// 再交给宿主登记的处理（真正的 Fungus 会运行对话块）；Variables 是 Set Variable 设的值；Character 保存名字。
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Variable
    {
        public string value = "";
        public override string ToString() { return value; }
    }

    public class Flowchart : MonoBehaviour
    {
        /// <summary>发出的每条消息，按顺序</summary>
        public static readonly List<string> messages = new List<string>();
        /// <summary>宿主为某条消息登记的处理（真正的 Fungus 在这里运行对话块）</summary>
        public static readonly Dictionary<string, Action> blocks = new Dictionary<string, Action>();

        public List<Variable> Variables = new List<Variable>();

        /// <summary>
        /// Only records the name and calls a registered action; Fungus instead starts every block
        /// whose Message Received handler matches.
        /// </summary>
        public static void BroadcastFungusMessage(string messageName)
        {
            messages.Add(messageName);
            if (blocks.TryGetValue(messageName, out var block)) block();
        }

        public void SendFungusMessage(string messageName) { BroadcastFungusMessage(messageName); }
    }

    public class Character : MonoBehaviour
    {
        public string standardText = "";
        public void SetStandardText(string text) { standardText = text; }
    }
}
