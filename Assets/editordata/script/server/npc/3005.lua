-- NPC logic 3005 (server/npc/3005.lua): the hooks the single-player server calls for the cave goblins
-- (NpcProperty 3005) of the first instance, the goblin den.
local npc = { FUNCTION_LIST = "Init|Die" }

-- npc_id: the NPC's entity id, once its properties are set.
function npc.Init(npc_id)
end

-- killer_id, npc_id: entity ids. The goblin cries out as it falls (the bubble goes with it), and its
-- death ends the pause of every NPC's AI.
function npc.Die(killer_id, npc_id)
    entity.TalkBubble(npc_id, "Argh! Avenge me!")
    game_npc.ResumeAllNpcAI()
end

return npc
