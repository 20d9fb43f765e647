/*
 * Wraps an S100GeoModeRead record and exposes its eleven geo-mode settings as read/write
 * properties. Each getter and setter passes straight through to the matching field on the wrapped
 * record, whether that field has the same name or an abbreviated one. The internal constructor
 * takes the record by reference and substitutes a new one when given null, so every property has a
 * record to read from. Equals and GetHashCode walk the same eleven property values in the same
 * order, which keeps them consistent. ToS100GeoModeRead copies those values back into a fresh
 * record.
 */
using Galrivan.Mobile.Pnapi;

namespace Galrivan.Mobile.Radio.Communication.SRead.CheckProgram
{
	public class GeoModeRead
	{
		
		/// <summary>
		/// Backing record for every property; it is assigned only in the constructor and never null
		/// after it.
		/// </summary>
		private S100GeoModeRead dataSource;
		
		public byte GeoModeStatus
		{
			get
			{
				return dataSource.GeoModeStatus;
			}
			set
			{
				dataSource.GeoModeStatus = value;
			}
		}
		
		public byte GeoAutoLossEnabled
		{
			get
			{
				return dataSource.GeoAutoLossEnabled;
			}
			set
			{
				dataSource.GeoAutoLossEnabled = value;
			}
		}
		
		/// <summary>
		/// Reads the record's GeoBeaconPwrLevel field; several properties below likewise use longer
		/// names than the fields they read (Hrs, Acq, Tm).
		/// </summary>
		public byte GeoBeaconPowerLevel
		{
			get
			{
				return dataSource.GeoBeaconPwrLevel;
			}
			set
			{
				dataSource.GeoBeaconPwrLevel = value;
			}
		}
		
		public ushort GeoAutoLossHours
		{
			get
			{
				return dataSource.GeoAutoLossHrs;
			}
			set
			{
				dataSource.GeoAutoLossHrs = value;
			}
		}
		
		public uint GeoPartnerId
		{
			get
			{
				return dataSource.GeoPartnerId;
			}
			set
			{
				dataSource.GeoPartnerId = value;
			}
		}
		
		public ushort GeoTimeDrift
		{
			get
			{
				return dataSource.GeoTimeDrift;
			}
			set
			{
				dataSource.GeoTimeDrift = value;
			}
		}
		
		public byte GeoLockLossCriteria
		{
			get
			{
				return dataSource.GeoLockLossCriteria;
			}
			set
			{
				dataSource.GeoLockLossCriteria = value;
			}
		}
		
		public byte GeoCrystalDrift
		{
			get
			{
				return dataSource.GeoCrystalDrift;
			}
			set
			{
				dataSource.GeoCrystalDrift = value;
			}
		}
		
		public byte GeoAcquisitionListenRetries
		{
			get
			{
				return dataSource.GeoAcqListenRetries;
			}
			set
			{
				dataSource.GeoAcqListenRetries = value;
			}
		}
		
		public ushort GeoTimeMaxListenRetries
		{
			get
			{
				return dataSource.GeoTmMaxListenRetries;
			}
			set
			{
				dataSource.GeoTmMaxListenRetries = value;
			}
		}
		
		public ushort GeoLockLossPeriod
		{
			get
			{
				return dataSource.GeoLockLossPeriod;
			}
			set
			{
				dataSource.GeoLockLossPeriod = value;
			}
		}
		
		/// <summary>
		/// Because the parameter is ref, a null argument is replaced in the caller's variable as
		/// well, so the caller gets the same new record this wrapper holds. The object cast makes
		/// the null test a plain reference comparison rather than any equality operator the record
		/// type may define.
		/// </summary>
		internal GeoModeRead(ref S100GeoModeRead geoModeRead)
		{
			if ((object)geoModeRead == null)
			{
				geoModeRead = new S100GeoModeRead();
			}
			dataSource = geoModeRead;
		}
		
		public override bool Equals(object obj)
		{
			try
			{
				// A null or non-GeoModeRead argument leaves g null, so the first member access
				// throws NullReferenceException, which the catch turns into false.
				GeoModeRead g = obj as GeoModeRead;
				return g.GeoModeStatus == this.GeoModeStatus
					&& g.GeoAutoLossEnabled == this.GeoAutoLossEnabled
					&& g.GeoBeaconPowerLevel == this.GeoBeaconPowerLevel
					&& g.GeoAutoLossHours == this.GeoAutoLossHours
					&& g.GeoPartnerId == this.GeoPartnerId
					&& g.GeoTimeDrift == this.GeoTimeDrift
					&& g.GeoLockLossCriteria == this.GeoLockLossCriteria
					&& g.GeoCrystalDrift == this.GeoCrystalDrift
					&& g.GeoAcquisitionListenRetries == this.GeoAcquisitionListenRetries
					&& g.GeoTimeMaxListenRetries == this.GeoTimeMaxListenRetries
					&& g.GeoLockLossPeriod == this.GeoLockLossPeriod;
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
				// Each step multiplies the running value by prime, wrapping on overflow because of
				// unchecked, then XORs in one property's hash, so field order affects the result.
				// For example, with every field zero each XOR adds nothing, since a zero byte,
				// ushort or uint hashes to 0, and the result is the seed multiplied by prime
				// eleven times.
				int prime = 144189503;
				int hashValue = 168601759;

				hashValue *= prime;
				hashValue ^= GeoModeStatus.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoAutoLossEnabled.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoBeaconPowerLevel.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoAutoLossHours.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoPartnerId.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoTimeDrift.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoLockLossCriteria.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoCrystalDrift.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoAcquisitionListenRetries.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoTimeMaxListenRetries.GetHashCode();

				hashValue *= prime;
				hashValue ^= GeoLockLossPeriod.GetHashCode();

				return hashValue;
			}
		}

		/// <summary>
		/// Builds a new record instead of returning dataSource, copying each property under the
		/// record's field name, so later changes made through this wrapper are not seen in the
		/// returned record.
		/// </summary>
		internal S100GeoModeRead ToS100GeoModeRead()
		{
			return new S100GeoModeRead
			{
				GeoModeStatus = GeoModeStatus,
				GeoAutoLossEnabled = GeoAutoLossEnabled,
				GeoBeaconPwrLevel = GeoBeaconPowerLevel,
				GeoAutoLossHrs = GeoAutoLossHours,
				GeoPartnerId = GeoPartnerId,
				GeoTimeDrift = GeoTimeDrift,
				GeoLockLossCriteria = GeoLockLossCriteria,
				GeoCrystalDrift = GeoCrystalDrift,
				GeoAcqListenRetries = GeoAcquisitionListenRetries,
				GeoTmMaxListenRetries = GeoTimeMaxListenRetries,
				GeoLockLossPeriod = GeoLockLossPeriod,
			};
		}
	}
}
