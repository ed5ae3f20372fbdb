/*
 * Base types for handlers bound to an AbstractFields subclass. The generic constructor stores the
 * field and then calls the ExecuteOnChange hook. CurrentCoordinates is static and shared by all
 * handlers.
 */
using UnityEngine;

namespace SizeDrawing
{
    public abstract class CoordsFieldHandler
    {
        protected abstract void UpdateFromAnother(float valueA, float valueB, bool relative);


        public static Vector3 CurrentCoordinates { get; set; }
    }

    public abstract class CoordsFieldHandler<T> : CoordsFieldHandler where T : AbstractFields
    {
        /// <summary>
        /// ExecuteOnChange is virtual, so an override runs before the derived constructor's body
        /// has initialised its own fields.
        /// </summary>
        public CoordsFieldHandler(T @field){
            this.field = @field;
            ExecuteOnChange();
        }
        protected virtual void ExecuteOnChange(){}

        protected System.Collections.Generic.List<CoordsFieldHandler> interrelated;
        protected T field;
    }
}
