/*
 * Plain data for a campaign level: its number, reward abilities, titles and star list.
 */
using System.Collections.Generic;


namespace Model {

    public class CampaignInfo {

        public List<Abilities.Ability> rewards = null;
        public List<Title> titles = null;
        public int level;
        public List<string> stars;
        
    }
}
