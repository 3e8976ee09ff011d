/*
 * Deserializes a list of Person records from a local binary file on every call, returning either
 * the whole list or the first record matching an ID.
 */
using System.Collections.Generic;
using System.IO;
using Model;
using System.Runtime.Serialization.Formatters.Binary;

namespace Manager
{
   public class PersonManager
    {


       List<Person> DataSource() {

           List<Person> ver;
           // The path is relative to the working directory, and FileMode.Open throws if the file
           // is missing.
           using (FileStream stream = new FileStream("./DataSource.sour", FileMode.Open, FileAccess.ReadWrite))
           {
               BinaryFormatter formatter = new BinaryFormatter();

               ver = (List<Person>)formatter.Deserialize(stream);
           }


          return ver;
         }
       public List<Person> GetList()
       {
           List<Person> s = DataSource();
           return s;

       }



       public Person GetPersonByID(int id)
        {
           
           // Each lookup re-reads the whole file; null means no ID matched.
           foreach (var item in DataSource())
           {
               if (item.ID==id)
               {
                   return item;
               }


           }

            return null;
        }



    }







}
