/*
 * Turns a password into a fixed-length text digest: MD5 over its UTF-8 bytes, written as 32
 * uppercase hex characters with BitConverter's dashes removed. The same input always yields the
 * same string, which login matching depends on.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DAL.Util
{
    public class Criptografia
    {
        public static string EncriptSenha(string senha)

        {

            try
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

                byte[] hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(senha));

                return BitConverter.ToString(hashBytes).Replace("-", string.Empty);
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao criptografar a senha: " + ex.Message);
            }        
        }
    }
}
