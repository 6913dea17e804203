/*
 * Indexes a SyrinoWorkflow asset's references between layers. Depending on StartType,
 * StartWorkFlow runs in Awake, runs in Start, or runs only when called. The layers are walked in
 * order, and every reference from a node to the layer above is recorded under the referenced
 * InstanceId. References whose target is not in the previous layer are logged. Each layer's ids
 * are checked against the method and script tables, and duplicates are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zentenex;
using Zentenex.Helper;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zentenex.Architecture.Workflow
{
    public class SyrinoWorkflowWorker:MonoBehaviour
    {
        public SyrinoWorkflowWorkerStartType
            StartType;

        public SyrinoWorkflow Workflow;

        /// <summary>
        /// The key is the InstanceId of an upper-layer node. The value lists the next-layer nodes
        /// that refer to it, and a node that refers twice is added twice.
        /// </summary>
        private Dictionary<long, List<SyrinoWorkflow.SyrinoWorkflowNode>> _upLayerToDownLayerRef;
        private Dictionary<long, MethodInfo> _methodTable;
        private Dictionary<long, MonoBehaviour> _scriptsTable;


        public enum SyrinoWorkflowWorkerStartType
        {
            OnAwake,
            OnStart,
            Manual
        }

        private void Awake()
        {
            if(StartType == SyrinoWorkflowWorkerStartType.OnAwake)
                StartWorkFlow();
        }

        private void Start()
        {
            if(StartType == SyrinoWorkflowWorkerStartType.OnStart)
                StartWorkFlow();
        }

        /// <summary>
        /// Throws when no asset is assigned. An asset with zero layers returns early, leaving the
        /// tables unbuilt.
        /// </summary>
        public void StartWorkFlow()
        {
            if(Workflow== null)
                throw new NullReferenceException("Workflow == null");
            if(Workflow.Layers.Length==0)return;
             CreateWorkerBindData();
        }

        private void CreateWorkerBindData()
        {
            _upLayerToDownLayerRef = new Dictionary<long, List<SyrinoWorkflow.SyrinoWorkflowNode>>();
            _methodTable = new Dictionary<long, MethodInfo>();
            _scriptsTable = new Dictionary<long, MonoBehaviour>();

            // Example with layers A, B and C: the first pass checks A and maps B's references to
            // A, the second checks B and maps C's references to B, and the final call checks C.
            // Layer 0's Refs are never read.
            var prevLayer = Workflow.Layers[0];
            for (int layerId = 1; layerId < Workflow.Layers.Length; layerId++)
            {
                //Заполняем кеш методов с этого слоя
                CacheMethodFromLayer(prevLayer);

                var currLayer = Workflow.Layers[layerId];
                for (int currNodeId = 0; currNodeId < currLayer.Nodes.Length; currNodeId++)
                {
                    var currNode = currLayer.Nodes[currNodeId];
                    for (int refId = 0; refId < currNode.Refs.Length; refId++)
                    {
                        var currNodeRef = currNode.Refs[refId];
                        // A reference that fails this check is logged but still recorded in the
                        // map.
                        if (!HasIdInLayers(prevLayer, currNodeRef.InstanceId))
                        {
                            // SyrinoWorkflowNode shows no ToString override, so the message shows
                            // the struct's type name rather than the node's fields.
                            SyrinoLogger.LogError("Node :" + currNode + " have incorrect Ref to " + currNodeRef.InstanceId);
                        }

                        if (!_upLayerToDownLayerRef.ContainsKey(currNodeRef.InstanceId))
                            _upLayerToDownLayerRef[currNodeRef.InstanceId] = new List<SyrinoWorkflow.SyrinoWorkflowNode>();
                        _upLayerToDownLayerRef[currNodeRef.InstanceId].Add(currNode);
                    }
                }
                prevLayer = currLayer;
            }
            //На случай если все не в один узел
            CacheMethodFromLayer(prevLayer);
        }

        /// <summary>
        /// The method table is checked before the script table, so an id found in both produces
        /// only the method message.
        /// </summary>
        private void CacheMethodFromLayer(SyrinoWorkflow.SyrinoWorkflowLayer currentLayer)
        {
            foreach (var prevNode in currentLayer.Nodes)
            {
                if (_methodTable.ContainsKey(prevNode.InstanceId))
                {
                    SyrinoLogger.LogError("Dublicated method id:" + prevNode.InstanceId);
                }
                else if(_scriptsTable.ContainsKey(prevNode.InstanceId))
                {
                    SyrinoLogger.LogError("Dublicated class id:" + prevNode.InstanceId);
                }
            }
          
        }

        /// <summary>
        /// Does a linear scan of one layer's nodes, comparing InstanceId.
        /// </summary>
        private bool HasIdInLayers(SyrinoWorkflow.SyrinoWorkflowLayer currentLayer, long instanceId)
        {
            return currentLayer.Nodes.Any(syrinoWorkflowNode => syrinoWorkflowNode.InstanceId == instanceId);
        }
    }
}
