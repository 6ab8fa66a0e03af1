/*
 * Stores an object graph on disk as BinaryFormatter output encrypted with Rijndael, and reads it
 * back. Save serializes, encrypts with the given key and a fixed vector string, and writes the
 * file. Read reads the file, decrypts with the same vector and deserializes, returning null on any
 * failure instead of throwing. The key and vector strings are padded with spaces and cut to 32 and
 * 16 UTF-8 bytes, so reading needs the same key string that was used to save.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

namespace QQRobot.SDK
{
     public class Z_Db
        {
            public bool Save(string filePath, string key,object obj)
            {

                return Z_Db.WriteFile(filePath, ClasstoByte(obj, key));
            }


            /// <summary>
            /// The directory is everything before the last backslash, so the path must contain one,
            /// or Substring throws before the try is reached. FileMode.Create truncates an existing
            /// file. If Write throws, for example on a null array, the method returns false.
            /// </summary>
            public static bool WriteFile(string path, byte[] data)
            {
                string diPath = path.Substring(0, path.LastIndexOf("\\"));
                if (!Directory.Exists(diPath))
                {
                    Directory.CreateDirectory(diPath);
                }
                FileStream fs = new FileStream(path, FileMode.Create);
                try
                {
                    fs.Write(data, 0, data.Length);
                    fs.Seek(0, SeekOrigin.Begin);
                    fs.Flush();
                    fs.Close();
                    return true;
                }
                catch
                {
                    fs.Close();
                    return false;
                }
            }


            private byte[] ClasstoByte(object obj, string key)
            {
                byte[] byteArray = null;
                using (MemoryStream stream = new MemoryStream())
                {
                    System.Runtime.Serialization.IFormatter formatter
                        = new BinaryFormatter();
                    formatter.Serialize(stream, obj);
                    byteArray = stream.GetBuffer();
                }
                // The vector string must be the same one that BytetoClass passes to Decryption, or
                // the data cannot be read back.
                byteArray = Encryption(byteArray, key, "YOUR_ENCRYPTION_IV");
                return byteArray;
            }
            /// <summary>
            /// Catches everything and returns null. BytetoClass also turns its own failures into
            /// null, so callers see null for any failure.
            /// </summary>
            public object Read(string filePath, string key)
            {
                try
                {
                    return BytetoClass(ReadFile(filePath), key);
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            /// OpenOrCreate means a missing file is created empty and yields a zero-length array
            /// rather than null. Null comes back only when opening or reading throws.
            /// </summary>
            public byte[] ReadFile(string fileName)
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(fileName, FileMode.OpenOrCreate);
                    byte[] bt = new byte[fs.Length];
                    fs.Read(bt, 0, bt.Length);
                    fs.Seek(0, SeekOrigin.Begin);
                    return bt;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }

            }
            /// <summary>
            /// Decryption returns null on failure. new MemoryStream(null) then throws, the catch
            /// swallows it and classe stays null, so any failure along the way ends as null.
            /// </summary>
            private object BytetoClass(byte[] data, string key)
            {

                object classe = null;
                try
                {
                    data = Decryption(data, key, "YOUR_ENCRYPTION_IV");
                    using (MemoryStream stream = new MemoryStream(data))
                    {
                        System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
                        classe = formatter.Deserialize(stream);
                    }
                }
                catch (Exception)
                {
                }
                return classe;
            }
            /// <summary>
            /// The key is padded with spaces to 32 characters, encoded as UTF-8 and cut to 32
            /// bytes, giving a 256-bit key. For example, "abc" becomes "abc" plus 29 spaces. Keys
            /// that differ only after their first 32 UTF-8 bytes encrypt the same way.
            /// Rijndael.Create defaults to 128-bit blocks, CBC and PKCS7 padding, so the 16-byte
            /// vector matches one block.
            /// </summary>
            public static byte[] Encryption(byte[] Data, string Key, string Vector)
            {
                Byte[] bKey = new Byte[32];
                Array.Copy(Encoding.UTF8.GetBytes(Key.PadRight(bKey.Length)), bKey, bKey.Length);

                Byte[] bVector = new Byte[16];
                Array.Copy(Encoding.UTF8.GetBytes(Vector.PadRight(bVector.Length)), bVector, bVector.Length);

                Byte[] Cryptograph = null; // 加密后的密文

                Rijndael Aes = Rijndael.Create();
                try
                {
                    using (MemoryStream Memory = new MemoryStream())
                    {
                        using (CryptoStream Encryptor = new CryptoStream(Memory, Aes.CreateEncryptor(bKey, bVector), CryptoStreamMode.Write))
                        {
                            Encryptor.Write(Data, 0, Data.Length);
                            // FlushFinalBlock writes the padded last block into Memory, so ToArray
                            // taken before the streams are disposed holds the complete ciphertext.
                            Encryptor.FlushFinalBlock();
                            Cryptograph = Memory.ToArray();
                        }
                    }
                }
                catch
                {
                    Cryptograph = null;
                }

                return Cryptograph;
            }
            /// <summary>
            /// Mirrors Encryption with the same key and vector derivation. It reads the plaintext
            /// in 1024-byte chunks until Read returns 0. A wrong key or altered data can surface as
            /// a padding error, which the catch turns into null.
            /// </summary>
            private byte[] Decryption(byte[] Data, string Key, string Vector)
            {
                Byte[] bKey = new Byte[32];
                Array.Copy(Encoding.UTF8.GetBytes(Key.PadRight(bKey.Length)), bKey, bKey.Length);

                Byte[] bVector = new Byte[16];
                Array.Copy(Encoding.UTF8.GetBytes(Vector.PadRight(bVector.Length)), bVector, bVector.Length);

                Byte[] original = null;
                Rijndael Aes = Rijndael.Create();

                try
                {
                    using (MemoryStream Memory = new MemoryStream(Data))
                    {
                        using (CryptoStream Decryptor = new CryptoStream(Memory, Aes.CreateDecryptor(bKey, bVector), CryptoStreamMode.Read))
                        {
                            using (MemoryStream originalMemory = new MemoryStream())
                            {
                                Byte[] Buffer = new Byte[1024];
                                Int32 readBytes = 0;
                                while ((readBytes = Decryptor.Read(Buffer, 0, Buffer.Length)) > 0)
                                {
                                    originalMemory.Write(Buffer, 0, readBytes);
                                }

                                original = originalMemory.ToArray();
                            }
                        }
                    }
                }
                catch
                {
                    original = null;
                }

                return original;
            }
        
    }
}
