/*
 * Holds a unit text and a per-division unit text, each looked up by key in a DynamicResourceTable
 * once, during construction.
 */
using System;
namespace Streaming {
    public class WaveUnit {
        private readonly DynamicResourceTable resourceTable;
        private readonly string unitKey;
        private readonly string divUnitKey;

        public WaveUnit(DynamicResourceTable resourceTable, string unitKey, string divUnitKey)
        {
            // Only the table is checked for null; both keys are passed to GetTextResource as
            // given.
            if (resourceTable == null) {
                throw new ArgumentNullException("resourceTable");
            }

            this.resourceTable = resourceTable;
            this.unitKey = unitKey;
            this.divUnitKey = divUnitKey;
            
            this.UpdateResource();
        }

        private void UpdateResource()
        {
            var unitResource = this.resourceTable.GetTextResource(this.unitKey);
            // A missing resource leaves the matching property at its default, so Unit or
            // DivisionUnit stays null.
            if (unitResource != null)
            {
                this.Unit = unitResource.GetText();
            }

            var divUnitResource = this.resourceTable.GetTextResource(this.divUnitKey);
            if (divUnitResource != null)
            {
                this.DivisionUnit = divUnitResource.GetText();
            }
        }

        public string Unit { get; internal set; }

        public string DivisionUnit
        {
            get; internal set;
        }
    }
}
