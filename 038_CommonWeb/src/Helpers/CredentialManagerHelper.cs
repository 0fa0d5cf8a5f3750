/*
 * Stores, reads and removes string values as generic Windows credentials through the advapi32
 * credential functions, keyed by a target name. Save encodes the value as UTF-16 bytes into an
 * unmanaged buffer that it fills and releases itself. Load copies the bytes out of the structure
 * Windows allocates, then hands that memory back with CredFree. Failures in Save and Load are
 * logged or returned as null, not thrown to the caller.
 */
using Common.Infrastructure.Logics.Loggers;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Common.Web.Helpers;

// Stores small values in Windows Credential Manager.
public static class CredentialManagerHelper
{
   private const uint CRED_TYPE_GENERIC = 1;
   private const uint CRED_PERSIST_LOCAL_MACHINE = 2;

   /// <summary>
   /// Sequential layout with Unicode strings mirrors the native wide-character credential record
   /// field for field, so the field order here must not change; LastWritten fills the 8-byte time
   /// slot.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
   private struct CREDENTIAL
   {
      public uint Flags;
      public uint Type;
      public string TargetName;
      public string Comment;
      public long LastWritten;
      public uint CredentialBlobSize;
      public IntPtr CredentialBlob;
      public uint Persist;
      public uint AttributeCount;
      public IntPtr Attributes;
      public string TargetAlias;
      public string UserName;
   }

   [DllImport("advapi32.dll", EntryPoint = "CredWrite", CharSet = CharSet.Unicode, SetLastError = true)]
   private static extern bool CredWrite(ref CREDENTIAL credential, uint flags);

   [DllImport("advapi32.dll", EntryPoint = "CredRead", CharSet = CharSet.Unicode, SetLastError = true)]
   private static extern bool CredRead(string target, uint type, uint flags, out IntPtr credential);

   [DllImport("advapi32.dll", EntryPoint = "CredFree")]
   private static extern void CredFree(IntPtr credential);

   [DllImport("advapi32.dll", EntryPoint = "CredDelete", CharSet = CharSet.Unicode, SetLastError = true)]
   private static extern bool CredDelete(string target, uint type, uint flags);

   public static void Save(string target, string value)
   {
      // UTF-16 uses two bytes per character, so "abc" becomes a 6-byte blob, and
      // CredentialBlobSize is counted in bytes rather than characters.
      var valueBytes = Encoding.Unicode.GetBytes(value);
      var blob = Marshal.AllocHGlobal(valueBytes.Length);

      try
      {
         Marshal.Copy(valueBytes, 0, blob, valueBytes.Length);

         var credential = new CREDENTIAL
         {
            Type = CRED_TYPE_GENERIC,
            TargetName = target,
            UserName = target,
            CredentialBlob = blob,
            CredentialBlobSize = (uint)valueBytes.Length,
            Persist = CRED_PERSIST_LOCAL_MACHINE
         };

         if (!CredWrite(ref credential, 0))
         {
            Log.Warning($"[Firebase] CredWrite failed (Win32 error {Marshal.GetLastWin32Error()})");
         }
      }
      catch (Exception ex)
      {
         Log.Error(ex);
      }
      finally
      {
         // Runs on every path, including a failed CredWrite or an exception, so the unmanaged
         // buffer is always released.
         Marshal.FreeHGlobal(blob);
      }
   }

   public static string Load(string target)
   {
      if (!CredRead(target, CRED_TYPE_GENERIC, 0, out var credentialPtr))
      {
         // Not stored or not readable, so stay silent.
         return null;
      }

      try
      {
         var credential = Marshal.PtrToStructure<CREDENTIAL>(credentialPtr);
         // An empty blob reads back as null, so a value saved as an empty string loads as null.
         if (credential.CredentialBlobSize == 0)
         {
            return null;
         }

         var bytes = new byte[credential.CredentialBlobSize];
         Marshal.Copy(credential.CredentialBlob, bytes, 0, bytes.Length);
         return Encoding.Unicode.GetString(bytes);
      }
      catch (Exception ex)
      {
         Log.Error(ex);
         return null;
      }
      finally
      {
         // Pairs with the successful CredRead above; the early return happens before any memory is
         // handed out, so nothing is freed there.
         CredFree(credentialPtr);
      }
   }

   public static void Delete(string target)
   {
      CredDelete(target, CRED_TYPE_GENERIC, 0);
   }
}
