-- NPC logic 1 (server/npc/1.lua): the hooks the single-player server calls for NPCs of id 1.
local npc = { FUNCTION_LIST = "Init|Die" }

-- npc_id: the NPC's entity id, once its properties are set.
function npc.Init(npc_id)
end

-- killer_id, npc_id: entity ids. Its death ends the pause of every NPC's AI.
function npc.Die(killer_id, npc_id)
    game_npc.ResumeAllNpcAI()
end

return npc
