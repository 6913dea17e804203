/*
 * Defines a ScriptableObject asset that lists workflow layers of named nodes. Each node names a
 * GameObject, a class and a method, and refers to other nodes by InstanceId.
 */
using UnityEngine;

namespace Zentenex.Architecture.Workflow
{
    public class SyrinoWorkflow:ScriptableObject
    {
        public SyrinoWorkflowLayer[] Layers;

        public long MaxInstanceId;

        [System.Serializable]
        public struct SyrinoWorkflowLayer
        {
            public string Name;
            public SyrinoWorkflowNode[]Nodes;
        }

        [System.Serializable]
        public struct SyrinoWorkflowNode
        {
            public string Name;
            public string GameObjectName;
            public string ClassName;
            public string MethodName;
            public long InstanceId;
            public SyrinoWorkflowNodeRef[] Refs; //Если есть входящие вызовы
        }

        [System.Serializable]
        public struct SyrinoWorkflowNodeRef
        {
            /// <summary>
            /// SyrinoWorkflowWorker expects this id to belong to a node in the layer directly
            /// before the referring node's layer.
            /// </summary>
            public long InstanceId;
            public string ResponceKey;
        }
    }
}
