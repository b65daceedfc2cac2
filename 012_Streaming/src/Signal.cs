/*
 * Describes one signal: its type, local id, unit, scale and display name. It converts between
 * decimal values and integer codes through its quantization object. The name starts as the name
 * key and is replaced by the text the dynamic resource table returns for that key. This happens at
 * construction and again whenever UpdateDynamicResource is called. For comparisons, identity is
 * the GlobalId sum of the local id and the type value.
 */
using System.Collections.Generic;

namespace Streaming
{
    public class Signal
    {

        private SignalType type;

        private SignalId id;

        private readonly string signalNameKey;
        private readonly WaveUnit unit;
        private string name;
        private SignalScale scale;
        private readonly SignalQuantization signalQuantization;
        private readonly DynamicResourceTable dynamicResourceTable;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Signal(SignalType type, SignalId id, string signalNameKey,WaveUnit unit, SignalScale signalScale, SignalQuantization signalQuantization, 
            DynamicResourceTable dynamicResourceTable)
        {
            this.type = type;
            this.id = id;
            this.signalNameKey = signalNameKey;
            this.unit = unit;
            this.name = signalNameKey;
            this.scale = signalScale;
            this.signalQuantization = signalQuantization;
            this.dynamicResourceTable = dynamicResourceTable;

            // This call runs last so every field is already set, and it needs dynamicResourceTable
            // to be non-null.
            UpdateDynamicResource();
        }

        /// <summary>
        /// 動的リソース更新
        /// </summary>
        public void UpdateDynamicResource()
        {
            TextDynamicResource textResource = dynamicResourceTable.GetTextResource(signalNameKey);
            if (textResource != null)
            {
                name = textResource.GetText();
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public WaveUnit Unit
        {
            get
            {
                return this.unit;
            }
        }

        public string SignalNameKey
        {
            get
            {
                return signalNameKey;
            }
        }

        public int GlobalId
        {
            get
            {
                // Adds the type's enum value to the local id. Two signals therefore share a
                // GlobalId whenever these sums are equal, even across types.
                return id.Id+(int)type;
            }
        }

        public Signal Self
        {
            get
            {
                return this;
            }
        }

        public SignalScale Scale
        {
            get
            {
                return scale;
            }
        }

        internal bool Same(Signal signal)
        {
            // Equal GlobalId alone decides sameness; name, unit and scale are not compared.
            return signal.GlobalId == GlobalId;
        }

        public SignalType SignalType
        {
            get
            {
                return type;
            }
        }

        public int LocalId
        {
            get
            {
                return id.Id;
            }
        }



        public int Encode(decimal value)
        {
            // Both Encode and Decode, in single and sequence forms, delegate unchanged to the
            // quantization object.
            return signalQuantization.Encode(value);
        }

        public IEnumerable<int> Encode(IEnumerable<decimal> values)
        {
            return signalQuantization.Encode(values);
        }

        public decimal Decode(int value)
        {
            return signalQuantization.Decode(value);
        }

        public IEnumerable<decimal> Decode(IEnumerable<int> values)
        {
            return signalQuantization.Decode(values);
        }
    }
}
