using System;
using System.Collections.Generic;
using System.Linq;

namespace Picross.Libwp8.Services
{
    /// <summary>
    /// Tracks, per pack id, when the pack was first shown as new, and mirrors those timers in
    /// isolated storage.
    /// </summary>
    public class NewPacksInfo
    {
        //переменные и константы
        Dictionary<string,DateTime> _newPacksTimers = new Dictionary<string, DateTime>(); //id пака - дата
        List<string> _newPacksId = new List<string>(); //для добавления новых паков

        /// <summary>
        /// Marker dates, compared by exact equality: 1/1/1 means the pack has never been shown,
        /// 2/2/2 means its one-day new period is over.
        /// </summary>
        readonly DateTime _notStartedDateTime = new DateTime(1, 1, 1);//для обозначения неоткрытого пака
        readonly DateTime _doneDateTime = new DateTime(2, 2, 2);//для обозначения открытого пака(вышло время открытия)
        readonly TimeSpan _newTimePeriod = new TimeSpan(1,0,0,0);//период в один день

        /// <summary>
        /// Rebuilds the timers from storage. Repository packs that storage doesn't list yet become
        /// new packs with the not-started marker.
        /// </summary>
        public void CheckIsolatedStorage()//записываем в хранилище новые паки
        {
            //получаем лист паков
            var packsInfo = Singletons.LevelsRepository.GetLevelPacks();

            _newPacksId = packsInfo.Select(pack => pack.PackId).ToList();
            _newPacksTimers = new Dictionary<string, DateTime>();

            if (Singletons.IsolatedStorage.PacksIds.Count > 0)
            {
                foreach (var id in Singletons.IsolatedStorage.PacksIds)
                {
                    //если id паков из хранилища есть в списке паков - убираем
                    if (_newPacksId.Contains(id)) _newPacksId.Remove(id);

                    // Stored ids get a timer even if the repository no longer lists them.
                    _newPacksTimers.Add(id, Singletons.IsolatedStorage.GetPackTimer(id));
                }

                //если список паков в приложении пока не изменился - эта часть тоже не используется
                foreach (var p in _newPacksId)
                {
                    if (!Singletons.IsolatedStorage.PacksIds.Contains(p)) //если в хранилище переменных нет новых паков
                        Singletons.IsolatedStorage.AddPackId(p);
                }
            }
            else
                //если это первое открытие страницы, все паки - новые
            {
                foreach (var id in _newPacksId)
                {
                    Singletons.IsolatedStorage.AddPackId(id);
                }
            }
            // Must run after the loop above. That loop removed every stored id from _newPacksId,
            // so Add here never meets a key already in the dictionary.
            AddNewTimers();
            Singletons.IsolatedStorage.SaveAll();
           
        }

        /// <summary>
        /// Returns the ids to badge as new. A not-started pack is stamped with now and counted as
        /// new. A stamped pack stays new for under a day and gets the done marker after more than a
        /// day.
        /// </summary>
        public List<string> CheckNewPacks()
        {
            List<string> newPacksId = new List<string> { };

            List<string> timersStarted = new List<string> { };//множество для новых открывшихся таймеров
            List<string> timersDone = new List<string> {};//множество таймеров, по которым надо выставить прочерк (таймер уже открылся)

            DateTime currentDate = DateTime.Now;
            bool save = false;

            foreach (var pack in _newPacksTimers)//получаем дату - если не равно ей - отображаем значок новый на пачках
                                                 //если таймер = дд.мм.гггг - день назад
            {
                if (pack.Value == _notStartedDateTime)//если это новый пак
                {
                    timersStarted.Add(pack.Key);
                    newPacksId.Add(pack.Key);
                    Singletons.IsolatedStorage.SetPackTimer(pack.Key, currentDate);
                    save = true;
                }
                else //иначе проверяем, сколько прошло времени
                {
                    // Example: stamped yesterday at 10:00 and checked today at 09:00 gives 23 h,
                    // so it is still new. For the done marker the span is centuries, so it never
                    // counts as new.
                    TimeSpan passedTime = DateTime.Now - pack.Value;
                    if (pack.Value!=_doneDateTime && passedTime > _newTimePeriod)
                    {
                       timersDone.Add(pack.Key);
                       Singletons.IsolatedStorage.SetPackTimer(pack.Key, _doneDateTime);
                       save = true;
                    }
                    else if (passedTime < _newTimePeriod)
                    {
                        newPacksId.Add(pack.Key);
                    }
                }
            }

            // Storage is written only when some timer changed.
            if (save) Singletons.IsolatedStorage.SaveAll();//если надо сохранить - то если есть новые паки или таймер истек

            //сохранение таймеров и возврат id новых паков
            foreach (var pack in timersStarted)//новые открывшиеся паки
            {
                // Applied after the loop so the dictionary isn't changed while it is being
                // enumerated.
                _newPacksTimers[pack] = currentDate;
            }

            foreach (var pack in timersDone)
            {
                _newPacksTimers[pack] = _doneDateTime;
            }

            return newPacksId;
        }

        private void AddNewTimers()
        {
            if(_newPacksId.Count>0)
                foreach (var id in _newPacksId)
                {
                    _newPacksTimers.Add(id, _notStartedDateTime);
                    Singletons.IsolatedStorage.AddPackTimer(id, _notStartedDateTime);
                }
        }
    }
}
