/*
 * A UI button that registers itself with SizeDrawController in Start. On click it raises
 * InputActivated with typeof(PointReaderMouse), which the controller turns into a mouse point
 * reader.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SizeDrawing.Interfaces;
using SizeDrawing.Inputs.Readers;

namespace SizeDrawing
{
    public class SizeDrawButton_Mouse : MonoBehaviour, IDrawInputActivator
    {
        public void Start()
        {
            RegisterActivator();
        }
        public event Action<Type> InputActivated;
        public void OnClick()
        {
            InputActivated?.Invoke(typeof(PointReaderMouse));
        }
        public void RegisterActivator()
        {
            SizeDrawController.RegisterActivator(this);
        }
    }
}
