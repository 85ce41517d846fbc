/*
 * Holds an indicator's named, typed parameters, with their values kept as strings. Lookups by name
 * go through Linq Single, and ValidateData checks that the numeric entries parse. The copying
 * constructor builds a separate list from another instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
    [Serializable]
    public class SeriesParametrList
    {
        List<SeriesParametr> parameterList;

        public List<SeriesParametr> ParameterList
        {
            get { return parameterList; }
        }

        /// <summary>
        /// Возвращает существующий параметр
        /// </summary>
        /// <param name="name">Имя параметра</param>
        public SeriesParametr GetParametr(string name)
        { 
            // Single throws if no parameter, or more than one, has this name, so each name must be
            // added only once.
            return parameterList.Single(x => x.Name==name);
        }

        /// <summary>
        /// Добавляет параметр к текущим
        /// </summary>
        public void Add(string Name, SeriesParametrType type)
        {
            // Duplicate names are not checked here.
            parameterList.Add(new SeriesParametr(Name, type));
        }


        public void SetValue(string Name, string v)
        {
            parameterList.Single(x => x.Name == Name).SetValue(v);
        }

        public bool ValidateData()
        {
            int Int;
            double Double;
            foreach (SeriesParametr item in parameterList)
            {
                // Only Int and Double entries are checked, and parsing uses the current culture.
                // An empty list passes.
                if (item.Type == SeriesParametrType.Int && !Int32.TryParse(item.Value, out Int))
                {
                    return false;
                }
                if (item.Type == SeriesParametrType.Double && !Double.TryParse(item.Value, out Double))
                {
                    return false;
                }
            }
            return true;
        }

        public SeriesParametrList()
        {
            // 10 is only the starting capacity; the list grows as needed.
            parameterList = new List<SeriesParametr>(10);
        }

        public SeriesParametrList(SeriesParametrList paramList)
        {
            parameterList = new List<SeriesParametr>(10);
            // A null source yields an empty list; otherwise each item is rebuilt through the
            // SeriesParametr copying constructor.
            if (paramList!=null)
            {
                foreach (var item in paramList.ParameterList)
                {
                    parameterList.Add(new SeriesParametr(item));
                }
            }
        }
    }
}
