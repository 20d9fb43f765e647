/*
 * Wraps a PNAPI_PERIPH_100W_REC peripheral record and exposes its endpoint, timestamp, data type,
 * leak-sensor and valve fields as properties that read and write the wrapped record directly. The
 * internal constructor takes the record by reference and substitutes a new record when given null.
 * Equals and GetHashCode compare and mix the same ten property values in the same order.
 * ToPnapi100WRec copies those values into a fresh record, converting the endpoint type back to its
 * integer form.
 */
using Galrivan.Mobile.Pnapi;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.CheckProgram
{
	public class PeripheralInfo
	{
		private PNAPI_PERIPH_100W_REC dataSource;
		
		/// <summary>
		/// The stored integer is cast to EndpointType without validation, so a value the enum does
		/// not define comes back as that raw number. The setter is internal, so code outside this
		/// assembly can read the endpoint type but not change it.
		/// </summary>
		public EndpointType EndpointType
		{
			get
			{
				return (EndpointType)dataSource.EpType;
			}
			internal set
			{
				dataSource.EpType = (int)value;
			}
		}
		
		public uint EndpointId
		{
			get
			{
				return dataSource.EpId;
			}
			set
			{
				dataSource.EpId = value;
			}
		}
		
		public uint Timestamp
		{
			get
			{
				return dataSource.Timestamp;
			}
			set
			{
				dataSource.Timestamp = value;
			}
		}
		
		public ushort DataType
		{
			get
			{
				return dataSource.DataType;
			}
			set
			{
				dataSource.DataType = value;
			}
		}
		
		public ushort LeakSensorEnable
		{
			get
			{
				return dataSource.LsEnable;
			}
			set
			{
				dataSource.LsEnable = value;
			}
		}
		
		public ushort LeakSensorCommunications
		{
			get
			{
				return dataSource.LsCommunications;
			}
			set
			{
				dataSource.LsCommunications = value;
			}
		}
		
		public ushort LeakSensorModuleVer
		{
			get
			{
				return dataSource.LsModuleVer;
			}
			set
			{
				dataSource.LsModuleVer = value;
			}
		}
		
		public uint ValveModuleVersion
		{
			get
			{
				return dataSource.ValveModuleVer;
			}
			set
			{
				dataSource.ValveModuleVer = value;
			}
		}
		
		public ushort ValveState
		{
			get
			{
				return dataSource.ValveState;
			}
			set
			{
				dataSource.ValveState = value;
			}
		}
		
		public ushort ValveStatus
		{
			get
			{
				return dataSource.ValveStatus;
			}
			set
			{
				dataSource.ValveStatus = value;
			}
		}
		
		/// <summary>
		/// A null argument is replaced through the ref in the caller's variable too, which keeps
		/// dataSource non-null afterwards. The object cast keeps the null test a plain reference
		/// comparison.
		/// </summary>
		internal PeripheralInfo(ref PNAPI_PERIPH_100W_REC pnapiRec)
		{
			if((object)pnapiRec == null)
			{
				pnapiRec = new PNAPI_PERIPH_100W_REC();
			}
			dataSource = pnapiRec;
		}
		
		public override bool Equals(object obj)
		{
			try
			{
				// Null or a different type makes p null, and the resulting NullReferenceException
				// is caught and reported as not equal.
				PeripheralInfo p = obj as PeripheralInfo;
				return p.EndpointType == this.EndpointType
					&& p.EndpointId == this.EndpointId
					&& p.Timestamp == this.Timestamp
					&& p.DataType == this.DataType
					&& p.LeakSensorEnable == this.LeakSensorEnable
					&& p.LeakSensorCommunications == this.LeakSensorCommunications
					&& p.LeakSensorModuleVer == this.LeakSensorModuleVer
					&& p.ValveModuleVersion == this.ValveModuleVersion
					&& p.ValveState == this.ValveState
					&& p.ValveStatus == this.ValveStatus;
			}
			catch
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Uses the same seed-and-multiplier scheme as GeoModeRead: multiply, then XOR each
				// of the ten fields in turn, with unchecked letting the multiply wrap.
				// EndpointType contributes its enum hash.
				int prime = 144189503;
				int hashValue = 168601759;

				hashValue *= prime;
				hashValue ^= EndpointType.GetHashCode();
				
				hashValue *= prime;
				hashValue ^= EndpointId.GetHashCode();

				hashValue *= prime;
				hashValue ^= Timestamp.GetHashCode();

				hashValue *= prime;
				hashValue ^= DataType.GetHashCode();

				hashValue *= prime;
				hashValue ^= LeakSensorEnable.GetHashCode();

				hashValue *= prime;
				hashValue ^= LeakSensorCommunications.GetHashCode();

				hashValue *= prime;
				hashValue ^= LeakSensorModuleVer.GetHashCode();

				hashValue *= prime;
				hashValue ^= ValveModuleVersion.GetHashCode();

				hashValue *= prime;
				hashValue ^= ValveState.GetHashCode();

				hashValue *= prime;
				hashValue ^= ValveStatus.GetHashCode();

				return hashValue;
			}
		}

		/// <summary>
		/// Returns a new record rather than dataSource. EndpointType is cast back to int for
		/// EpType, and the other properties map to their abbreviated field names.
		/// </summary>
		internal PNAPI_PERIPH_100W_REC ToPnapi100WRec()
		{
			return new PNAPI_PERIPH_100W_REC
			{
				EpType = (int)EndpointType,
				EpId = EndpointId,
				Timestamp = Timestamp,
				DataType = DataType,
				LsEnable = LeakSensorEnable,
				LsCommunications = LeakSensorCommunications,
				LsModuleVer = LeakSensorModuleVer,
				ValveModuleVer = ValveModuleVersion,
				ValveState = ValveState,
				ValveStatus = ValveStatus,
			};
		}
	}
}
