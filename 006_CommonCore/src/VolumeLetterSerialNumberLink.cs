/*
 * Pairs a volume letter with a serial number; Key is set separately and is not derived from either
 * property.
 */
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Core
  {
  public class VolumeLetterSerialNumberLink : IDoubleKey<string, string>
    {
    public string VolumeLetter { get; set; }
    public string VolumeSerialNumber { get; set; }

    public (string, string) Key { get; set; }

    public bool IsDuplicatedVolumeInfo { get; set; }
    }
  }
